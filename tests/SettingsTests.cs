// Settings, sound switches, the back key, notifications and orientation (issue 16).
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Session;

namespace Tests
{
    public class SettingsTests
    {

        [Fact]
        public void SettingsSwitchesMuteAndAreSavedPurchasesGoToBilling()
        {
            // A UI sound source (SFXUIManager) made as a scene would, muted from the saved switch as it wakes.
            AudioSource UISounds()
            {
                GameObject go = new GameObject("SFXUIManager");
                go.SetActive(false);
                go.AddComponent<SFXUIManager>().audioSource = go.AddComponent<AudioSource>();
                go.SetActive(true);
                return go.GetComponent<AudioSource>();
            }
            Menu();
            Assert.False(UISounds().mute);
            Click("btn_settings");
            // Re-read after each settings dialog is opened, since the path lives under that
            // dialog.
            Transform sound = DialogManager.Instance.FindDialog(DialogIndex.Setting).transform.Find("Frame/Sound");
            Assert.Equal("music_on", sound.Find("btn_music").GetComponent<Image>().sprite.name);
            // Turns both the music and the sound off. The icons, the music and effect sources, new
            // UI sources and DoozyUI's Soundy volume all follow.
            Click("btn_music");
            Click("btn_sound");
            Assert.Equal("music_off", sound.Find("btn_music").GetComponent<Image>().sprite.name);
            Assert.Equal("sound_off", sound.Find("btn_sound").GetComponent<Image>().sprite.name);
            Assert.True(MusicManager.instance.bgMusic.mute);
            Assert.True(SFXManager.instance.sfxAudio.mute);
            Assert.True(UISounds().mute);
            Assert.Equal(0f, DoozyUI.UIManager.Soundy.masterVolume);
            // Both switches are written to the common profile file at once, as JSON keys with a
            // space after the colon.
            string saved = File.ReadAllText(Path.Combine(GameStart.DataPath, "profile_common.json"));
            Assert.Contains("\"bgmStatus\": false", saved);
            Assert.Contains("\"soundStatus\": false", saved);

            // Both buttons go to billing; with nothing paid, the log records a cancelled purchase
            // and an empty restore, and no-ads stays off.
            Click("btn_remove_ads");
            Click("btn_restore_purchase");
            Assert.Contains("[SIS] purchase monrush.remove_ads: purchase cancelled: not paid", GameStart.Log.ToString());
            Assert.Contains("[SIS] purchase restore: nothing to restore: not paid", GameStart.Log.ToString());
            Assert.False(LocalStatisticsTracker.Instance.trackingData.iapData.hasBoughtNoAds);
            Click("btn_back");
            Assert.False(Shown(DialogIndex.Setting));

            // The next launch starts muted.
            Menu(data => data.BGMStatus = false);
            Assert.True(MusicManager.instance.bgMusic.mute);
            // Only the music switch was seeded off, so effects stay on and the sound icon reads
            // sound_on.
            Assert.False(SFXManager.instance.sfxAudio.mute);
            Click("btn_settings");
            sound = DialogManager.Instance.FindDialog(DialogIndex.Setting).transform.Find("Frame/Sound");
            Assert.Equal("music_off", sound.Find("btn_music").GetComponent<Image>().sprite.name);
            Assert.Equal("sound_on", sound.Find("btn_sound").GetComponent<Image>().sprite.name);
        }

        static void Back()
        {
            // Sends Escape, then waits half a second for the dialogs to move.
            EngineHost.KeyDown(KeyCode.Escape);
            EngineHost.RunSeconds(0.5f);
        }

        [Fact]
        public void BackClosesTheTopmostAsksBeforeQuittingAndPausesTheRun()
        {
            Menu();
            Click("btn_spin");
            Click("btn_help");
            // Each Back closes only the topmost dialog: help first, then the wheel.
            Back();
            Assert.False(Shown(DialogIndex.Help));
            Assert.True(Shown(DialogIndex.Fortune));
            Back();
            Assert.False(Shown(DialogIndex.Fortune));

            // Back on the bare menu asks before quitting; No closes the pop-up and Yes asks the
            // engine to quit.
            Back();
            Assert.Contains("DO YOU WANT TO EXIT THE GAME?", Program.Screen());
            Click("btn_no");
            Assert.False(Shown(DialogIndex.PopUp));
            Back();
            Click("btn_yes");
            Assert.True(EngineHost.QuitRequested);

            // In a run: back pauses; the pause dialog's music button mutes; back again resumes.
            Click("btnRun", 1f);
            Back();
            Assert.True(Shown(DialogIndex.IGM));
            // The pause dialog stops game time.
            Assert.Equal(0f, Time.timeScale);
            // The pause dialog's music button mutes the in-run music and saves BGMStatus as false.
            Click("btn_music");
            Assert.True(MusicManager.instance.igMusic.mute);
            Assert.False(Data.BGMStatus);
            Back();
            Assert.False(Shown(DialogIndex.IGM));
            // Closing the pause dialog restarts game time.
            Assert.True(Time.timeScale > 0);
        }

        [Fact]
        public void GoingToTheBackgroundSchedulesThreeRemindersAndComingBackClearsThem()
        {
            Menu();
            // Empties the list, so only reminders scheduled from here on are counted.
            LocalNotification.Pending.Clear();
            EngineHost.Pause(true);
            // One, two and three days in milliseconds: 24 × 60 × 60 × 1,000 = 86,400,000, then
            // twice and three times that.
            Assert.Equal(new long[] { 86400000, 172800000, 259200000 }, LocalNotification.Pending.Select(n => n.delayMs));
            Assert.All(LocalNotification.Pending, n => Assert.Equal(Application.productName, n.title));
            // Coming back to the foreground cancels all three reminders.
            EngineHost.Pause(false);
            Assert.Empty(LocalNotification.Pending);
            // Quitting schedules them again, with ids 1, 2 and 3.
            EngineHost.Quit();
            Assert.Equal(new[] { 1, 2, 3 }, LocalNotification.Pending.Select(n => n.id));
            // The next launch clears them as it starts.
            GameStart.Restart();
            // A single frame after the restart is enough for them to be cleared.
            EngineHost.Step();
            Assert.Empty(LocalNotification.Pending);
        }

        // Each frame the code measures the screen (Check applies the measured groups), then forces "Portrail":
        // a landscape screen ends each frame with the portrait groups, camera size and reference resolution.
        [Fact]
        public void OrientationIsMeasuredThenForcedToPortrait()
        {
            Menu();
            // A dialog with a ChangeView, whose portrait and landscape groups the test can check.
            DialogManager.Instance.ShowDialog(DialogIndex.Trigger_Token);
            // A wider-than-tall screen measures as landscape.
            EngineHost.SetScreen(1920, 1080);
            Transform dialog = DialogManager.Instance.FindDialog(DialogIndex.Trigger_Token).transform;
            // Check right after the screen change, before any frame forces portrait.
            dialog.GetComponent<ChangeView>().Check();
            Assert.Equal("Landscape", ResolutionManager.orient);
            Assert.True(dialog.Find("landscape").gameObject.activeSelf);
            Assert.False(dialog.Find("portrait").gameObject.activeSelf);

            // After half a second of frames, portrait is forced on every frame.
            EngineHost.RunSeconds(0.5f);
            Assert.Equal("Portrail", ResolutionManager.orient);
            Assert.Equal(1f, dialog.Find("portrait").GetComponent<CanvasGroup>().alpha);
            Assert.False(dialog.Find("landscape").gameObject.activeSelf);
            // An orthographic size is half the view's height: 1920 / 2 = 960.
            Assert.Equal(960f, Camera.main.orthographicSize);
            // The reference resolution is the portrait one, width and height swapped against the
            // screen.
            Assert.Equal(new Vector2(1080, 1920), Object.FindObjectOfType<CanvasScaler>().referenceResolution);
        }
    }
}
