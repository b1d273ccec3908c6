/// <summary>
/// Shared enumerations and one string constant for the game: bird tiers, consumable items, death
/// causes, bonuses, coin multipliers, object and jump kinds, dialogs, market and lottery items,
/// rider types and banner positions. Several enums end in a Count member whose value comes right
/// after the last real entry, so it can serve as a loop bound or array size. Negative members such
/// as None, Unknown or Random sit outside that range.
/// </summary>
public enum BirdKind
{
	Classic, Super, Hyper, Ultra, Legendary, Count
}

public enum DifficultMisison
{
	Easy, Normal, Hard
}

public enum ConsumeType
{
	None = -1,
	PackOfCivilians,
	DoubleZombies,
	Bonus10Seconds,
	CoinsBomb,
	CoinCar,
	Count,

	#region [Name] 구 아이템
	/// <summary>
	/// LastChange is pinned at 20, so it and DoubleCoins (21) fall outside the 0 to 4 range that
	/// Count (5) bounds.
	/// </summary>
	LastChange = 20,
	DoubleCoins,
	#endregion
}

public enum DeathReason
{
	Unknown = -1,
	Bomb,
	Hole,
	MovingVehicle,
	Helicopter,
	BeBlocked,
	Count	//의도적으로 마지막에 추가.
}

#region 보너스 종류
public enum BonusType
{
	/// <summary>
	/// Random is -1 and None is 0, so real bonuses run from Tsunami at 1 to RiderZ at 10, and Count
	/// is 11.
	/// </summary>
	Random = -1,
	None = 0,
	Tsunami,
	Ninja,
	GiantZ,
	Dragon,
	Quarterback,
	Balloons,
	UFO,
	GoldZ,
	Mecha,
	RiderZ,
	Count
}
#endregion

#region 코인 보너스 활성화 상태
public enum GoldBonusStatus
{
	None = 0,
	x2,
	x3,
	x4,
}
#endregion

public enum ObjectType
{
	Hole = -2,
	None = -1,
	Ground = 0,
	Vehicle,
	Human,
	Bomb,
	Diamond,
	CarRace,
	PlaneRace,
	Bonus,
	PreloadGround
}

public enum JumpType
{
	GROUND = -1,
	SHORT_JUMP = 0,//ani column name이랑 같아야함!
	MEDIUM_JUMP,//ani column name이랑 같아야함!
	LONG_JUMP,//ani column name이랑 같아야함!
	IMPOSIBLE_JUMP
}

public enum HumanType
{
	Type1 = 0,
	Type2,
	Type3,
	Type4,
	Type5,
	Type6,
	Type7,
	Type8,
	Type9,
	Type10,
	COUNT
}

public enum IndexViewShop
{
	upgrades = 0, hats, themes
}

public static class GPGSIds
{
	public const string leaderboard_best_runner = "LEADERBOARD_ID_PLACEHOLDER";
}

public enum DialogIndex
{
	None = -1,
	Daily_gift,
	Daily_mission,
	Fortune,
	Help,
	IAP,
	IGM,
	LoadingPopup,
	PopUp,
	Rating,
	Result,
	Reward,
	Second_Chance,
	Setting,
	Transform,
	Trigger_ADS,
	Trigger_IAP,
	Trigger_Token,
	Chest,
	PanelBlack,
	Leaderboard,
	Shop,
	FadeWin,
	Mission_Info
}

public enum MarketCoinItemType
{
	Custom = -1,
	IAP = 0,
	Diamond,
}

public enum MarketObjectType
{
	None = -1,
	Ticket = 0,
	Consume,
	SkipMission,
}

public enum LottePrizeType
{
	None = -1,
	Coin = 0,
	Background,
	Consume,
	ConsumeEX,
	Over,
}
public enum RiderType
{
	/// <summary>
	/// Numbering starts at 1, so COUNT is 3 while two types are listed.
	/// </summary>
	Type1 = 1,
	Type2 = 2,
	COUNT
}

public enum IronSourceBannerPosition
{
	TOP = 1,
	BOTTOM = 2
}
