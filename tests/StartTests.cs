// The start (issue 7): loading counting to 100 %, the main menu of a saved profile.
using System.Linq;
using DoozyUI;
using UnityEngine;
using Xunit;
using static Tests.Session;

namespace Tests
{
    /// <summary>
    /// Boots a saved profile, steps until the loading screen is gone, then checks that the main
    /// menu shows that profile's score and the current mission.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void StartShowsLoadingThenMainMenu()
        {
            // The score 12345 set here is the value the menu must later show.
            GameStart.Boot(data => { data.HasDoneTutorial = true; data.LastHighestBrain = 12345; });
            EngineHost.Step();
            UILoading loading = Object.FindObjectOfType<UILoading>();
            Assert.Equal("80%", Text(loading, "portrait/lblPercent"));
            string percent = null;
            // Unity's overloaded equality makes a destroyed component equal null, so percent keeps
            // the last text read before the loading screen closes.
            while (loading != null)
            {
                percent = Text(loading, "portrait/lblPercent");
                EngineHost.Step();
            }
            Assert.Equal("100%", percent);

            EngineHost.RunSeconds(1.5f);
            UIElement menu = ViewManager.Instance.currentView;
            Assert.Equal("MainMenu", menu.elementName);
            Assert.True(menu.isVisible);
            Assert.Equal("12,345", Text(menu, "Frame/lblScore"));
            MissionInfo mission = MissionTargetManager.Instance.CurrentMissionTarget;
            Assert.Equal(mission.typeName, Text(menu, "FrameMission/lblTypeName"));
            // The "%d" in the template is replaced by target1, so a target of 5 expects "5" in its
            // place.
            Assert.Equal(mission.detailDescript.Replace("%d", mission.target1.ToString()), Text(menu, "FrameMission/lblDescription"));

            NoException();
        }
    }
}
