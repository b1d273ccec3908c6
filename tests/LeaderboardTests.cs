// The leaderboard on the server stand-in, Facebook login and the internet watcher (issue 15).
using System;
using System.Linq;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Session;

namespace Tests
{
    /// <summary>
    /// Each test gets a fresh menu from Session.Menu and, through MenuWithOwnBoard, a board id of
    /// its own on the shared leaderboard server, so entries submitted by other tests never show up
    /// in its list.
    /// </summary>
    public class LeaderboardTests
    {
        /// <summary>
        /// Reads a legacy UnityEngine.UI.Text label, unlike Session.Text, which reads TMP_Text; the
        /// player names here sit on legacy labels, while scores and rank badges use TMP.
        /// </summary>
        static string Name(Component root, string path) => root.transform.Find(path).GetComponent<Text>().text;
        // The rank on the one badge shown, and a list row: name, score and that rank.
        static string Badge(Transform r) => new[] { "top_1", "top_2", "top_3", "top_others" }.Where(b => r.Find(b).gameObject.activeSelf).Select(b => Text(r, b + "/lbl")).Single();
        /// <summary>
        /// Row yields strings such as "Rival 50 #1". Badge uses Single, so a row with no active
        /// badge, or with two, throws and fails the test.
        /// </summary>
        static string Row(Transform r) => Name(r, "lblName") + " " + Text(r, "panel_brain/lbl") + " #" + Badge(r);

        // The main menu with the leaderboard on a board of its own (the server lives for the whole test run).
        static string MenuWithOwnBoard()
        {
            Menu();
            // The id is set on the dialog's LeaderboardView and also returned, so direct service
            // calls hit the same board the dialog loads when it opens.
            return Dialog(DialogIndex.Leaderboard).GetComponent<LeaderboardView>().leaderboardID = "test-" + Guid.NewGuid().ToString("N");
        }

        [Fact]
        public void LeaderboardSubmitsScoreAndShowsTopListAndOwnRank()
        {
            string board = MenuWithOwnBoard();
            // The rival is seeded through the service itself with score "50" and a profile
            // carrying fbID 99. Step(2) leaves frames for those requests to finish before anything
            // reads the board.
            AltalixLeaderBoardServices.Instance.SubmitScore(board, "rival", "50", "Rival", true);
            AltalixLeaderBoardServices.Instance.UpdateProfile(board, "rival", "{\"fbID\":99}");
            EngineHost.Step(2);
            LocalStatisticsTracker.PlayerData player = LocalStatisticsTracker.Instance.trackingData.playerData;
            // A max score of 7 is below the rival's 50, so the player is expected second.
            LocalStatisticsTracker.Instance.trackingData.playerData.maxScore = 7;

            Click("btn_leaderboard");
            UIElement leaderboard = Dialog(DialogIndex.Leaderboard);
            Assert.True(leaderboard.isVisible);
            Assert.False(Dialog(DialogIndex.LoadingPopup).isVisible);
            Assert.Equal(player.userName, Name(leaderboard, "portrait/FrameTotal/PlayerFrame/lblName"));
            Assert.Equal("7", Text(leaderboard, "portrait/FrameTotal/PlayerFrame/lblScore"));
            // Rank 2 appears as the text of the top_2 badge in the player's own header frame.
            Assert.Equal("2", Text(leaderboard, "portrait/FrameTotal/PlayerFrame/top_2/lbl"));
            Transform list = leaderboard.transform.Find("portrait/FrameTotal/scvLeaderboard/Content");
            // The list rows come in server order: the rival with 50 first, then the player with 7.
            Assert.Equal(new[] { "Rival 50 #1", player.userName + " 7 #2" }, Enumerable.Range(0, list.childCount).Select(i => Row(list.GetChild(i))));
            // The rival's Facebook avatar: the server has none, so the row keeps the default.
            Assert.Null(list.GetChild(0).Find("RawImage").GetComponent<RawImage>().texture);
            // The default name is "Player" followed by the 10-character user id.
            Assert.True(player.userID.Length == 10 && player.userName == "Player" + player.userID);

            // The player climbs above the rival: the header shows the new rank's badge alone.
            Click("BackBtnLeaderboard_Portrail");
            // With 70 against the rival's 50, reopening the leaderboard must put the player first.
            // Badge also proves that only the top_1 badge is left active.
            LocalStatisticsTracker.Instance.trackingData.playerData.maxScore = 70;
            Click("btn_leaderboard");
            Assert.Equal("1", Badge(leaderboard.transform.Find("portrait/FrameTotal/PlayerFrame")));
            NoException();
        }

        [Fact]
        public void FacebookLoginRenamesThePlayerOnTheServer()
        {
            // These variables give the Facebook login its user id and name. The finally block
            // clears them so later tests run without a logged-in user, as the cancelled-login test
            // expects.
            Environment.SetEnvironmentVariable("FB_USER_ID", "4242");
            Environment.SetEnvironmentVariable("FB_USER_NAME", "Zed Zombie");
            try
            {
                MenuWithOwnBoard();
                Click("btn_leaderboard");
                UIElement leaderboard = Dialog(DialogIndex.Leaderboard);
                // The server fails the renaming (404): the loading popup goes, the log-in button stays for another try.
                string apiUrl = AltalixLeaderBoardServices.Instance.apiUrl;
                // Pointing the API at a missing path on the internet-check host makes the rename
                // request get a 404 page. The real URL is put back at 340 so that the second login
                // succeeds.
                AltalixLeaderBoardServices.Instance.apiUrl = InternetConntectionWatcher.Instance.checkInternetUrl + "gone?";
                Click("btn_login_fb");
                Assert.False(Dialog(DialogIndex.LoadingPopup).isVisible);
                Assert.True(leaderboard.transform.Find("portrait/FrameTotal/PlayerFrame/btn_login_fb").gameObject.activeSelf);
                AltalixLeaderBoardServices.Instance.apiUrl = apiUrl;
                Click("btn_login_fb");
                Assert.Equal("Zed Zombie", Name(leaderboard, "portrait/FrameTotal/PlayerFrame/lblName"));
                // The list comes back from the server with the new name.
                Assert.Equal("Zed Zombie", Name(leaderboard, "portrait/FrameTotal/scvLeaderboard/Content/Item(Clone)/lblName"));
                // After a successful login the button hides and no loading popup is left over.
                Assert.False(leaderboard.transform.Find("portrait/FrameTotal/PlayerFrame/btn_login_fb").gameObject.activeSelf);
                Assert.False(Dialog(DialogIndex.LoadingPopup).isVisible);
                Assert.Equal("Zed Zombie", LocalStatisticsTracker.Instance.trackingData.playerData.userName);
                NoException();
            }
            finally
            {
                Environment.SetEnvironmentVariable("FB_USER_ID", null);
                Environment.SetEnvironmentVariable("FB_USER_NAME", null);
            }
        }

        [Fact]
        public void CancelledLoginAndServerDownShowPopups()
        {
            MenuWithOwnBoard();
            Click("btn_leaderboard");
            // No Facebook variables are set, so the login is cancelled and the popup shows the
            // cancel text.
            Click("btn_login_fb");
            UIElement popup = Dialog(DialogIndex.PopUp);
            Assert.True(popup.isVisible);
            Assert.Equal("Log in facebook canceled", Text(popup, "panel/ContentField/lblContent"));
            Click("btn_confirm");
            Click("BackBtnLeaderboard_Portrail");

            // The leaderboard server answers with an error page (404): the leaderboard opens, the loading popup goes.
            AltalixLeaderBoardServices.Instance.apiUrl = InternetConntectionWatcher.Instance.checkInternetUrl + "gone?";
            Click("btn_leaderboard");
            Assert.True(Dialog(DialogIndex.Leaderboard).isVisible);
            Assert.False(Dialog(DialogIndex.LoadingPopup).isVisible);
            NoException();
            Click("BackBtnLeaderboard_Portrail");

            var server = new LeaderboardServer.Server();
            // A server that is started and then stopped at once leaves a URL that refuses
            // connections. The internet watcher therefore reports no connection, and the
            // leaderboard stays closed behind the popup.
            InternetConntectionWatcher.Instance.checkInternetUrl = server.Start();
            server.Stop();
            Click("btn_leaderboard");
            Assert.True(popup.isVisible);
            Assert.Equal("There is no internet connection! Please check the connection and try again!", Text(popup, "panel/ContentField/lblContent"));
            Assert.False(Dialog(DialogIndex.Leaderboard).isVisible);
        }

        // The entry the server answers is the one handed on: id, name and params (not the score).
        [Fact]
        public void ServiceHandsOnTheServersEntry()
        {
            Environment.SetEnvironmentVariable("FB_USER_ID", "77");
            Environment.SetEnvironmentVariable("FB_USER_NAME", "Ann");
            try
            {
                string board = MenuWithOwnBoard();
                AltalixLeaderBoardServices service = AltalixLeaderBoardServices.Instance;
                // Authenticate logs in as the "77"/"Ann" user set above, and its callback asserts
                // success.
                service.Authenticate(ok => Assert.True(ok));
                LeaderBoardUserData submitted = null, local = null;
                // Both callbacks only record what they receive. Each Step(3) gives the request
                // frames to complete before the next call is made.
                service.SubmitScore(board, "u1", 9L, "Ann", (ok, data) => submitted = data);
                EngineHost.Step(3);
                service.LoadLocalUserProfile(board, "u1", data => local = data);
                EngineHost.Step(3);
                // The score goes in as the long 9 and comes back as the string "9". The rank is 1
                // because u1 is the only entry on this new board.
                Assert.Equal(("u1", "Ann", "9", 1, "{\"fbID\":-1}"), (submitted.PlayerId, submitted.PlayerName, submitted.PlayerScore, submitted.PlayerRank, submitted.PlayerProfile));
                Assert.Equal("{\"fbID\":-1}", local.PlayerProfile);
            }
            finally
            {
                Environment.SetEnvironmentVariable("FB_USER_ID", null);
                Environment.SetEnvironmentVariable("FB_USER_NAME", null);
            }
        }
    }
}
