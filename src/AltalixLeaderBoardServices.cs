/*
 * Connects a Facebook login to a leaderboard server that is reached through GET requests. Public
 * methods start coroutines that build a query such as
 * request=get&package_game_name=<id>&user_id=<id>. Each coroutine Base64-encodes that query onto
 * apiUrl and passes the raw response text, or an error, to a parsing callback. Responses split on
 * "~^" into rank, score, a user count and a user list; the list splits on "@$", and each user
 * splits on "!&" into id, name, score and optional params. Score submission first checks whether
 * the user already has a ranked entry, caching that check, and then either updates the score or
 * creates the entry.
 */
using Facebook.Unity;
using Simple_Utility_Template;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class AltalixLeaderBoardServices : Singleton_Template<AltalixLeaderBoardServices>,ILeaderBoardServices
{
    
    /// <summary>
    /// Holds the callback of the latest Authenticate call; AuthCallback delivers the login result
    /// to it, so a second call made before login completes replaces the first caller's callback.
    /// </summary>
    private Action<bool> authenCB;

    /// <summary>
    /// Shared by all three SubmitScore overloads and read by OnHandleSubmitScoreDone, so
    /// overlapping submissions all report to whichever callback was stored last.
    /// </summary>
    Action<bool, LeaderBoardUserData> submitCB;

    string fbName = "Anonymous";
    /// <summary>
    /// Ends with '?', so the output of Base64URL is appended directly as the whole query string;
    /// every request reads this field when it builds its URL.
    /// </summary>
    public string apiUrl = "http://leaderboard-server.example:30002/leaderboard?";

    public AltalixLeaderBoardServices() 
    {
        
    }

    /// <summary>
    /// Call this before Authenticate, because the Facebook SDK must be initialised before login;
    /// ActivateApp is sent either here or from InitFBCallback once initialisation finishes.
    /// </summary>
    public void Init()
    {
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitFBCallback,null);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }
    /// <summary>
    /// When the user is already logged in, the callback fires synchronously; otherwise it fires
    /// later from AuthCallback, after a login that asks only for public_profile.
    /// </summary>
    public void Authenticate(Action<bool> cb)
    {
        authenCB = cb;
        if (!FB.IsLoggedIn)
        {
            var perms = new List<string>() { "public_profile"};
            FB.LogInWithReadPermissions(perms, AuthCallback);
        }
        else 
        {
            authenCB(true);
        }
    }
    /// <summary>
    /// Judges success by FB.IsLoggedIn rather than by the login result, so an error and a cancel
    /// both report false.
    /// </summary>
    private void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            authenCB?.Invoke(true);
        }
        else
        {
            // This branch invokes authenCB without a null check, so Authenticate must have been
            // given a non-null callback.
            authenCB(false);
            LoggerUtils.Log("User cancelled login");
        }
    }
    void InitFBCallback() 
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            LoggerUtils.Log("Failed to Initialize the Facebook SDK");
        }
    }
    /// <summary>
    /// Reflects only the Facebook login state; whether the server holds a ranked entry is checked
    /// separately by ISAnynomousAuthenticated.
    /// </summary>
    public bool ISAuthenticated()
    {
        return FB.IsLoggedIn;
    }

    /// <summary>
    /// Set as soon as a server check starts; together with isLocalAuthenticated, it lets later
    /// calls skip the request once a check has succeeded.
    /// </summary>
    bool hasCheckLocalAuthen;
    bool isLocalAuthenticated;
    /// <summary>
    /// After one successful request, isLocalAuthenticated is true whatever the rank, so later calls
    /// answer true at once without contacting the server; after a failure, every call requests
    /// again.
    /// </summary>
    public void ISAnynomousAuthenticated(string leaderBoardID,string userID, Action<bool> cb)
    {



        if (hasCheckLocalAuthen)
        {
            if (isLocalAuthenticated)
            {
                cb(true);
                return;
            }
        }

        hasCheckLocalAuthen = true;



        StartCoroutine(GetUserLeaderBoardData(leaderBoardID, userID, (isSuccess, record) => {

            if (isSuccess)
            {
                var fields = record.Split(new string[] { "~^" }, StringSplitOptions.None);
                // int.Parse throws on non-numeric text. A response starting "3~^" gives rank 3 and
                // reports true, while "0~^" or "-1~^" reports false.
                int curUserRank = int.Parse(fields[0]);

                cb(curUserRank > 0);
                isLocalAuthenticated = true;
            }
            else 
            {
                cb(false);
                isLocalAuthenticated = false;
            }

        }));

    }


    /// <summary>
    /// Parses the top-N response into user data in list order.
    /// </summary>
    public void LoadLeaderBoard(object leaderBoardId, int topCount, System.Action<List<LeaderBoardUserData>> cb)
    {

        // A non-positive count returns without invoking cb, so the caller receives no callback at
        // all.
        if (topCount <= 0) 
        {
            return;
        }

        // The cast requires leaderBoardId to be a string; any other type throws
        // InvalidCastException.
        StartCoroutine(GetTopLeaderBoard(((string)leaderBoardId), topCount, (isSucees, record) =>
        {

            if (isSucees) 
            {
                var fields = record.Split(new string[] { "~^" }, StringSplitOptions.None);

                // The count in fields[2], not the number of "@$" pieces, drives the loop, so the
                // list must hold at least that many entries.
                int listUserCount = int.Parse(fields[2]);

                var listUserDatas = fields[3].Split(new string[] { "@$" }, StringSplitOptions.None);
                List<LeaderBoardUserData> userDatas = new List<LeaderBoardUserData>();

                // Ranks come from list position starting at 1, not from the server, so the third
                // entry gets rank 3.
                int userRank = 1;
                for (int i = 0; i < listUserCount; i++)
                {
                    var data = listUserDatas[i].Split(new string[] { "!&" }, StringSplitOptions.None);
                    var userId = data[0];
                    var userName = data[1];
                    var userScore = data[2];

                    // Default params for an entry that has only an id, a name and a score.
                    var userParams = "{\"fbID\":-1}";
                    if (data.Length > 3)
                    {
                        userParams = data[3];
                    }

                    var userData = new LeaderBoardUserData(userId, userRank, userScore, userName, userParams,null);
                    userDatas.Add(userData);
                    userRank++;
                }

                cb?.Invoke(userDatas);
            }
            else 
            {

                // Failure yields an empty list rather than null.
                cb(new List<LeaderBoardUserData>());
            }
        }));

    }


    public void LoadLocalUserProfile(object leaderBoardId, string userID, System.Action<LeaderBoardUserData> cb)
    {

        StartCoroutine(GetUserLeaderBoardData(((string)leaderBoardId), userID,(isSucees,record)=> {
            if (isSucees)
            {
                var fields = record.Split(new string[] { "~^" }, StringSplitOptions.None);
                int curUserRank = int.Parse(fields[0]);
                // Round-trips the score through double to normalise its text, so "120.0" becomes
                // "120"; parsing follows the current culture.
                string curUserScore = double.Parse(fields[1]).ToString();

                var listUserDatas = fields[3].Split(new[] { "@$" }, StringSplitOptions.None);

                // Only the first user entry is read, and it is taken as the requested user's own
                // record.
                var data = listUserDatas[0].Split(new[] { "!&" }, StringSplitOptions.None);

                var userId = data[0];
                var userName = data[1];
                var userProfile = data.Length > 3 ? data[3] : "{\"fbID\":-1}";
                if (ISAuthenticated())
                {


                    // When logged in to Facebook, cb runs only inside FBHelper's picture callback,
                    // which is given the current token's Facebook user id rather than the server
                    // id.
                    FBHelper.GetFBProfiePicWithID(AccessToken.CurrentAccessToken.UserId, (texture) =>
                    {

                        var localUserData = new LeaderBoardUserData(userId, curUserRank, curUserScore, userName, userProfile, texture);

                        cb?.Invoke(localUserData);
                    });
                }
                else 
                {
                    var localUserData = new LeaderBoardUserData(userId, curUserRank, curUserScore, userName, "{fbID:-1}", null);

                    cb?.Invoke(localUserData);
                }
            }
            else 
            {
                // OnHandleSubmitScoreDone passes null for this type, so LeaderBoardUserData is a
                // reference type and this default is null.
                cb(default(LeaderBoardUserData));
            }
        }));


    }

    /// <summary>
    /// A user without a ranked entry is created with a name and default params (request=update); an
    /// existing user only has the score updated (request=updatescore).
    /// </summary>
    public void SubmitScore(object leaderBoardId,string userID,string score,string userName, Action<bool,LeaderBoardUserData> cb = null) 
    {
        this.submitCB = cb;

        ISAnynomousAuthenticated(((string)leaderBoardId),userID,(isAuthen)=> {

            if (isAuthen)
            {

                StartCoroutine(SubmitScorePost(leaderBoardId.ToString(), userID, score, userName, false, OnHandleSubmitScoreDone));
            }
            else
            {
                StartCoroutine(SubmitScorePost(leaderBoardId.ToString(), userID, score, userName,true, OnHandleSubmitScoreDone));
            }
        });
    }
    /// <summary>
    /// Same flow as the string overload, with the long score converted through ToString.
    /// </summary>
    public void SubmitScore(object leaderBoardId, string userId, long score, string userName, Action<bool, LeaderBoardUserData> cb = null)
    {
        this.submitCB = cb;

        ISAnynomousAuthenticated(((string)leaderBoardId), userId, (isAuthen) => {

            if (isAuthen)
            {

                StartCoroutine(SubmitScorePost(leaderBoardId.ToString(), userId, score.ToString(), userName, false, OnHandleSubmitScoreDone));
            }
            else
            {
                StartCoroutine(SubmitScorePost(leaderBoardId.ToString(), userId, score.ToString(), userName, true, OnHandleSubmitScoreDone));
            }
        });
    }

    /// <summary>
    /// Skips the server existence check; the caller chooses which request is sent through
    /// isNewUser.
    /// </summary>
    public void SubmitScore(object leaderBoardId, string userID, string score, string userName,bool isNewUser = false, Action<bool, LeaderBoardUserData> cb = null)
    {
        this.submitCB = cb;
        StartCoroutine(SubmitScorePost(leaderBoardId.ToString(), userID, score, userName, isNewUser, OnHandleSubmitScoreDone));
    }

    /// <summary>
    /// cb receives only success or failure, and the response body is ignored.
    /// </summary>
    public void UpdateName(object leaderBoardId, string userID, string userName, Action<bool> cb = null)
    {
        StartCoroutine(UpdateNamePost(leaderBoardId.ToString(), userID, userName, cb));
    }

    public void UpdateProfile(object leaderBoardId, string userId, string userProfile, Action<bool> cb = null) 
    {
        StartCoroutine(UpdateProfilePost(leaderBoardId.ToString(), userId, userProfile, cb));
    }


    /// <summary>
    /// Parses a submit response in the same layout as a user lookup, but keeps the server's score
    /// text unparsed and uses an empty profile when the entry has no params part.
    /// </summary>
    void OnHandleSubmitScoreDone(bool isSuccess,string record)
    {
        Debug.Log("Record: " + record);

        if (isSuccess)
        {
            var fields = record.Split(new string[] { "~^" }, StringSplitOptions.None);
            int curUserRank = int.Parse(fields[0]);
            string curUserScore = fields[1];

            var listUserDatas = fields[3].Split(new string[] { "@$" }, StringSplitOptions.None);

            var data = listUserDatas[0].Split(new string[] { "!&" }, StringSplitOptions.None);

            string userId = data[0];
            string userName = data[1];
            string userProfile = data.Length > 3 ? data[3] : string.Empty;
            if (ISAuthenticated())
            {
                FBHelper.GetFBProfiePicWithID(AccessToken.CurrentAccessToken.UserId, (texture) => {
                    var localUserData = new LeaderBoardUserData(userId, curUserRank, curUserScore, userName, userProfile, texture);

                    submitCB?.Invoke(true,localUserData);

                });
            }
            else 
            {
                var localUserData = new LeaderBoardUserData(userId, curUserRank, curUserScore, userName, "{fbID:-1}", null);

                submitCB?.Invoke(true, localUserData);

            }
        }
        else 
        {
            // Failure passes null user data.
            submitCB?.Invoke(false,null);
        }
    }

    /// <summary>
    /// For topCount 10, the query is
    /// request=getrange&amp;package_game_name=&lt;id&gt;&amp;user_id=-1&amp;from=0&amp;to=10.
    /// </summary>
    IEnumerator GetTopLeaderBoard(string leaderBoardId,int topCount,Action<bool,string> cb) 
    {
        var parame = "request=getrange&package_game_name=" + leaderBoardId + "&user_id=-1" + "&from=0" + "&to=" + topCount;

        var url = apiUrl + Base64URL(parame);

        UnityWebRequest uwr = UnityWebRequest.Get(url);
        yield return uwr.SendWebRequest();

        // Both network errors and HTTP errors count as failure; the "Error:" text is passed on,
        // but the callers here do not read it on failure.
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            cb(false,"Error: " + uwr.error);
        }
        else 
        {
            cb(true, uwr.downloadHandler.text);
        }
    }

    IEnumerator GetUserLeaderBoardData(string leaderBoardId,string userID,Action<bool,string> cb) 
    {
        var parames = "request=" + "get" + "&package_game_name=" + leaderBoardId + "&user_id=" + userID;

        Debug.Log("Submit url: " + parames);
        var url = apiUrl + Base64URL(parames);

        UnityWebRequest uwr = UnityWebRequest.Get(url);
        yield return uwr.SendWebRequest();


        if (uwr.isNetworkError || uwr.isHttpError)
        {
            cb(false, "Error: " + uwr.error);
        }
        else
        {
            cb(true, uwr.downloadHandler.text);
        }

    }






    /// <summary>
    /// New users get request=update with type=1, the name and default params; existing users get
    /// request=updatescore with only the id and the score.
    /// </summary>
    IEnumerator SubmitScorePost(string leaderBoardId,string userID,string userScore, string userName,bool isNewUser,Action<bool,string> cb)
    {
        string parames = string.Empty;

        if (isNewUser)
        {
            string user_params = "{\"fbID\":-1}";
            var score = userScore.ToString();
            parames = string.Join("&", new[] { "request=update", "package_game_name=" + leaderBoardId, "user_id=" + userID, "user_score=" + score, "type=1", "user_name="+ userName, "user_params="+ user_params });
        }
        else {
            var score = userScore.ToString();
            parames = string.Join("&", new[] { "request=updatescore", "package_game_name=" + leaderBoardId, "user_id=" + userID, "user_score="+ score });
        }
        
        Debug.Log("Submit url: " + parames);
        var url = apiUrl + Base64URL(parames);

        UnityWebRequest uwr = UnityWebRequest.Get(url);
        yield return uwr.SendWebRequest();


        if (uwr.isNetworkError || uwr.isHttpError)
        {
            cb(false, "Error: " + uwr.error);
        }
        else
        {
            cb(true, uwr.downloadHandler.text);
        }


    }

    IEnumerator UpdateNamePost(string leaderBoardId, string userID, string userName, Action<bool> cb)
    {
        string parames = string.Empty;
        parames = string.Join("&", new[] { "request=updatename", "package_game_name=" + leaderBoardId, "user_id=" + userID, "user_name="+userName});


        Debug.Log("Submit url: " + parames);
        var url = apiUrl + Base64URL(parames);

        UnityWebRequest uwr = UnityWebRequest.Get(url);
        yield return uwr.SendWebRequest();


        if (uwr.isNetworkError || uwr.isHttpError)
        {
            cb?.Invoke(false);
        }
        else
        {
           cb?.Invoke(true);
        }


    }

    /// <summary>
    /// userParams is inserted raw into the query before the whole query is Base64-encoded.
    /// </summary>
    IEnumerator UpdateProfilePost(string leaderBoardId, string userID, string userParams, Action<bool> cb)
    {
        string parames = string.Empty;
        parames = string.Join("&", new[] { "request=updateparams", "package_game_name=" + leaderBoardId, "user_id=" + userID, "user_params=" + userParams });


        Debug.Log("Submit url: " + parames);
        var url = apiUrl + Base64URL(parames);

        UnityWebRequest uwr = UnityWebRequest.Get(url);
        yield return uwr.SendWebRequest();


        if (uwr.isNetworkError || uwr.isHttpError)
        {
            cb?.Invoke(false);
        }
        else
        {
            cb?.Invoke(true);
        }


    }

    /// <summary>
    /// Encodes the UTF-8 bytes as standard Base64 behind a fixed "!&amp;;" prefix. For example,
    /// "ab" becomes bytes 61 62, then Base64 "YWI=", and is returned as "!&amp;;YWI=".
    /// </summary>
    private string Base64URL(string parameters)
    {
        var parameterBytes = System.Text.Encoding.UTF8.GetBytes(parameters);
        var query = "!&;" + System.Convert.ToBase64String(parameterBytes);

        return query;
    }



}
