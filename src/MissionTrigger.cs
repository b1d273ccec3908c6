using UnityEngine;

/// <summary>
/// Values are explicit and out of declaration order: they run 1..37, with 21 and 27 unused. Keep
/// each number fixed when adding entries.
/// </summary>
public enum MissionTrigger
{
	RUN_METER = 1,			//달린 거리 m
	RUN_LESS_METER,		//m이내에 게임 종료
	RUN_S,					//달린시간
	RUN_S_LESS,			//sec 이내 게임 종료
	RUN_S_BONUS,			//n초 이상 보너스 걸린 채 달리기
	GET_MONSTER,				//무언가를 획득
	GET_MONSTER_BONUS,		//보너스 걸린 상태에서 'n종' (수집 획득)
	COLL_COIN,				//코인수집
	COLL_COIN_BONUS,	//코인보너스
	COLL_COIN_ANY_BONUS,//apple 코인 아이템 중 아무거나
	COLL_COIN_PERFECT,	//predefined position으로 만들어진 코인라인을 먹었을때
    /// <summary>
    /// This entry is 37 and out of order; the sequence resumes at 12 below.
    /// </summary>
    GET_MONSTER_NODIE_S=37,        //'n종 획득 시 n초 이내에 죽지 않으면(무적 지속시간 체크 로직 고려), 획득한 인간 종류에 따른 보상(인간)

	GET_BONUS_1G = 12,		//보너스 1회 획득.
	JUMP_OBSTACLE,	//장애물 넘기
	JUMP_HOLE,			//연속으로 n개 이상의 구멍을 넘기
	DESTROY_BOMB_1G,		//n회 이상 폭탄 파괴
	DESTROY_VEHICLE,		//n회 이상 탈것 파괴
	JUMP_NEAR_MISS = 28,	//폭탄을 바로 옆에서 장애물 없이 넘기
	HIGH_JUMP_1G = 17,			//한 게임에 높은 점프 n회?
	LOW_JUMP_1G,			//한 게임에 짧은 점프 n회?
	JUMP_MOVING,		//n회 이미 움직이는 장애물 넘기
	JUMP_BOMB_NODIE,//밤을 연속으로 2개 이상 점프하기 (보너스 번개로 파괴하는 것 포함)
	JUMP_BUS = 22,				//버스(2차)를 넘을 때
	DOUBLE_JUMP_NINJA,	//닌자일 때 이중 점프
	DESTROY_JUMP_BONUS,	//보너스 활성화 상태에서 폭탄, 구멍 넘기
	DESTROY_MOVING_BONUS,	//보너스 활성화 상태에서 구기 차 넘기
	DESTROY_BOMB_ANYBONUS,//보너스(이무거나) 활성화 상태에서 폭탄 파괴

	DESTROY_VEHICLE_ANYBONUS = 29,	//보너스(이무거나) 활성화 상태에서 차량 파괴
	DESTROY_BUS,				//버스(2차)를 파괴시킴
	DESTROY_TANK,				//오토트랙터 파괴
	DESTROY_FIRE_TRUCK,				//구급차 파괴
	DIE_BOMB_1G,		//폭탄에 죽음
	DIE_HOLE_1G,		//구멍에 죽음
	DIE_AIRPLANE,		//비행기에 죽음
    /// <summary>
    /// This entry is 36. A new entry after it would silently reuse 37.
    /// </summary>
    EAT_HUMAN_INCAR		//n명 잡아먹히기
}
