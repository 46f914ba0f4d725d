/*
 * Checks that telemetry calls reach the two recording services the tests can read:
 * FlurryTracking's records and the named events of the Swrve SDK. The constructor boots the engine
 * and empties both lists, so each test sees only its own events, and SwrveEvent reads the newest
 * event with a given name. Timed events run on StandInEngine frames, can be paused, and are saved
 * under a key that lets a new TimedEventsManager pick up a running timer. The last test uses
 * reflection to check that the method names built at run time from challenge, finger and nail
 * numbers exist.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TelraTia.Telemetry;
using TelraTia.Telemetry.Services;
using TelraTia.Telemetry.TimedEvents;
using UnityEngine;
using Xunit;

namespace NailSalon.Tests
{
    // Telemetry: events reach the services (Flurry and Swrve stand-ins), timed events report their durations.
    public class TelemetryTests : EngineTest
    {
        private static SwrveSDK Swrve
        {
            get { return SwrveComponent.Instance.SDK; }
        }

        private static Dictionary<string, string> SwrveEvent(string name)
        {
            // Parameters of the newest event with that name; with none, LastOrDefault yields a
            // default pair whose Value is null, so indexing it fails the test.
            return Swrve.NamedEvents.LastOrDefault(e => e.Key == name).Value;
        }

        public TelemetryTests()
        {
            StandInEngine.Boot();
            // Both lists belong to process-wide singletons; clearing them lets Single and the
            // checks below see only this test's events.
            Swrve.NamedEvents.Clear();
            FlurryTracking.Instance.Records.Clear();
        }

        [Fact]
        public void TheStartLogsItsLaunchEventsAndTimers()
        {
            UnityEngine.SceneManagement.Scene persistent = SwrveComponent.Instance.gameObject.scene;
            // A snapshot of the roots in the scene holding the Swrve component, so the objects the
            // start adds can be told apart and destroyed afterwards.
            List<GameObject> before = persistent.GetRootGameObjects().ToList();
            Program.Start();
            StandInEngine.RunFrames(5);

            // A start with nothing bought reports the user type as FREE.
            Assert.Equal("FREE", SwrveEvent("Session_User_Type")["result"]);
            Assert.Contains("Settings.Settings_Music", Swrve.NamedEvents.Select(e => e.Key));
            Assert.Contains("ParentsCorner.settings_Music", Swrve.NamedEvents.Select(e => e.Key));
            // The launch-to-home timer is started in Flurry during the start.
            Assert.Contains(FlurryTracking.Instance.Records, r => r.Kind == "StartTimedEvent" && r.Name == "Timer.AppLaunchToHome");

            // The start's persistent objects (FlowManager, managers, store) go, so that no other test meets them.
            foreach (GameObject started in persistent.GetRootGameObjects().Except(before))
            {
                Object.DestroyImmediate(started);
            }
        }

        [Fact]
        public void AnEventWithParametersReachesFlurryAndSwrve()
        {
            Telemetry.MainMenuHome_Button_Tap("Cancel", "MATCH_THIS");

            // Single also checks that exactly one plain event was recorded; Flurry takes the first
            // argument as result, while Swrve records the second as location.
            FlurryRecord flurry = FlurryTracking.Instance.Records.Single(r => r.Kind == "Event");
            Assert.Equal("MainMenu.Home_Button_Tap", flurry.Name);
            Assert.Equal("Cancel", flurry.Parameters["result"]);
            Assert.Equal("MATCH_THIS", SwrveEvent("MainMenu.Home_Button_Tap")["location"]);
        }

        [Fact]
        public void ATelemetryConfigurationThatTurnsEventNameCollectionOnKeepsItOn()
        {
            StandInEngine.AddAsset("Configs/Telemetry", new TextAsset("{ \"EnableEventNameCollection\": true }"));
            // Created and loaded after the asset is added so Load reads this JSON; the refresh
            // then checks that the setting survives a reload of resources.
            EllaRixWrapperConfiguration configuration = TelraTia.Configurations.DynamicConfiguration.Create<EllaRixWrapperConfiguration>();
            configuration.Load();
            StandInEngine.RefreshResources();

            Assert.True(configuration.IsEventNameCollectionEnabled);
        }

        [Fact]
        public void ATimedEventReportsItsDurationWithoutThePausedTimeInSwrveBuckets()
        {
            Telemetry.MainMenuTimer_Nail_Start();
            SwrveTelemetryService swrveService = TelemetryServiceManager.GetService<SwrveTelemetryService>();
            // The timer runs 120 frames, is paused for 600 and runs 60 more, so only 180 running
            // frames should count.
            StandInEngine.RunFrames(120);
            swrveService.IsTimedEventsManagerPaused = true;
            StandInEngine.RunFrames(600);
            swrveService.IsTimedEventsManagerPaused = false;
            StandInEngine.RunFrames(60);
            Telemetry.MainMenuTimer_Nail_End();

            Dictionary<string, string> ended = SwrveEvent("MainMenu.Timer_Nail ()");
            // The test expects those 180 frames as 3 seconds, as in the restart test, in the
            // "0-499" bucket; the 600 paused frames are left out.
            Assert.Equal("3", ended["0-499"]);
            Assert.False(string.IsNullOrEmpty(ended["EventId"]));
            Assert.Contains(FlurryTracking.Instance.Records, r => r.Kind == "EndTimedEvent" && r.Name == "MainMenu.Timer_Nail");
        }

        [Fact]
        public void RunningTimersResumeAfterARestartAndInvalidSavedTimersAreReported()
        {
            // Both managers use the save key TimedEventsTest, so the second loads the running
            // timer and parameters the first left behind.
            TimedEventsManager before = new TimedEventsManager("TimedEventsTest");
            before.StartTimedEvent("Timer.Restart", new Dictionary<string, string> { { "mode", "Freestyle" } });
            StandInEngine.RunFrames(120);
            // Pausing stops the first manager counting; its 120 frames plus the second manager's
            // 60 make the 3 seconds checked below, to one decimal.
            before.IsPaused = true;

            TelemetryTimer ended = null;
            TimedEventsManager after = new TimedEventsManager("TimedEventsTest");
            after.OnEventEnded += timer => ended = timer;
            StandInEngine.RunFrames(60);
            after.EndTimedEvent("Timer.Restart");
            Assert.Equal(3f, ended.AccumulatedTime, 1);
            Assert.Equal("mode=Freestyle", ended.ParametersString);

            // A saved timer list holding only a name, which the manager under this key is expected
            // to refuse on load.
            SaveManager.Instance.Save("TimedEventsBroken", "[{\"name\":\"Timer.Broken\"}]");
            bool failed = false;
            bool brokenEnded = false;
            TimedEventsManager broken = new TimedEventsManager("TimedEventsBroken");
            broken.OnLoadValidationFailed += () => failed = true;
            broken.OnEventEnded += timer => brokenEnded = true;
            // Ending a timer from the refused list raises OnLoadValidationFailed and never
            // OnEventEnded.
            broken.EndTimedEvent("Timer.Broken");
            Assert.True(failed);
            Assert.False(brokenEnded);
        }

        [Fact]
        public void EveryTelemetryNameBuiltForAChallengeNailOrFingerExistsAndLogs()
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
            int challenges = ChallengeManager.Instance.MatchThisChallenges.Count;
            Assert.True(challenges > 0);
            // Telemetry methods are looked up by names built from challenge number, finger and
            // ordinal, so each combination must exist as a public static method.
            for (int n = 1; n <= challenges; n++)
            {
                Assert.NotNull(typeof(Telemetry).GetMethod("MatchThismatchthis_Challenge" + n + "_Timer_Start", flags));
                Assert.NotNull(typeof(Telemetry).GetMethod("MatchThismatchthis_Challenge" + n + "_Timer_End", flags));
                for (int finger = 1; finger <= GameConstants.NUMBER_OF_FINGERS; finger++)
                {
                    Assert.NotNull(typeof(Telemetry).GetMethod("MatchThismatchthis_Challenge" + n + "_Finger" + finger + "_Steps_Complete", flags));
                }
            }
            foreach (string ordinal in GameConstants.ORDINAL_NUMBERS)
            {
                Assert.NotNull(typeof(Telemetry).GetMethod("MatchThismatchthis_" + ordinal + "_Nail_Complete", flags));
                Assert.NotNull(typeof(Telemetry).GetMethod("FreeStylefreestyle_" + ordinal + "_Nail_Complete_Initial", flags));
                Assert.NotNull(typeof(Telemetry).GetMethod("FreeStylefreestyle_" + ordinal + "_Nail_Complete_Repeat", flags));
            }

            // Calls the method by name for the last challenge and finger 5; the recorded event
            // name puts a dot between MatchThis and matchthis, and the argument arrives as
            // activity.
            GenericFunctions.TelemetryInvoke("MatchThismatchthis_Challenge" + challenges + "_Finger5_Steps_Complete", "STICKERS");
            Assert.Equal("STICKERS", SwrveEvent("MatchThis.matchthis_Challenge" + challenges + "_Finger5_Steps_Complete")["activity"]);
        }
    }
}
