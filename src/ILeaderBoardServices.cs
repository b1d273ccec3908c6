/*
 * Contract for a leaderboard backend: setup, authentication, loading top entries or one user's
 * entry, and submitting a score as a number or a string. Most results come back through callbacks
 * rather than return values.
 */
using System;
using System.Collections.Generic;

public interface ILeaderBoardServices 
{
	void Init();

	void Authenticate(Action<bool> cb);

	bool ISAuthenticated();

	void LoadLeaderBoard(object leaderBoardId, int topCount, Action<List<LeaderBoardUserData>> cb);

	void LoadLocalUserProfile(object leaderBoardId ,string userId, Action<LeaderBoardUserData> cb);

	void SubmitScore(object leaderBoardId, string userId, long score, string userName, Action<bool,LeaderBoardUserData> cb = null);
    void SubmitScore(object leaderBoardId, string userId, string score, string userName, Action<bool, LeaderBoardUserData> cb=null);
}
