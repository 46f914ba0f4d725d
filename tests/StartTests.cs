/*
 * Drives the app's start, the save layer and touch input on StandInEngine, checking results
 * through singletons that live for the whole test process. Those singletons keep state between
 * tests, so the start test compares against counts taken before acting, and the save test rebuilds
 * SaveManager through RestartSaveManager. The start test reads the private module list of
 * AppInitializer by reflection. The save test round-trips typed values through a restart, then
 * edits the file by hand and expects the next load to refuse it. The touch test builds its own
 * camera and collider and feeds raw touches frame by frame.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using TelraTia.Initialization;
using TelraTia.Initialization.Modules;
using UnityEngine;
using Xunit;

namespace NailSalon.Tests
{
    public class StartTests : EngineTest
    {
        [Fact]
        public void TheStartInitializesEveryModuleCountsTheSessionLogsTheLaunchAndOpensTheFirstView()
        {
            // Baselines: an earlier test in the process may already have raised these counts (the
            // session count is 0 only when no SaveManager exists yet), so the asserts below check
            // for exactly one more.
            int sessions = SaveManager.IsInstanceNull ? 0 : SaveManager.Instance.TotalSessionCount;
            int launchEvents = FlurryTracking.Instance.Records.Count(r => r.Name == "Session_User_Type");

            AppInitializer appInitializer;
            using (StartDataServer("US"))
            {
                appInitializer = Program.Start();
                // The wait runs inside the using block so the data server is still up while the
                // advertisement helper finishes starting.
                Assert.True(RunUntilAnswered(() => Landano.Advertisements.AdvertisementHelper.Initialized));
            }

            // The initializer array is private and read by reflection; each entry
            // Program.ModuleInitializers lists must have a non-null instance in it.
            ModuleInitializer[] modules = (ModuleInitializer[])typeof(AppInitializer)
                .GetField("m_ModuleInitializers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(appInitializer);
            Assert.Equal(Program.ModuleInitializers.Length, modules.Count(module => module != null));
            // The ad networks' modules finish on their configuration, which only the maker's data server can give
            // signed; the stand-in's answer starts AdvertisementHelper with none. Every other module is ready.
            string[] waitForASignedConfiguration = { "AppLovinInitializer", "VungleInitializer" };
            Assert.All(modules.Where(module => !waitForASignedConfiguration.Contains(module.GetType().Name)),
                module => Assert.True(module.IsInitialized, module.GetType().Name));
            // One start adds exactly one session and one Session_User_Type event to the baselines.
            Assert.Equal(sessions + 1, SaveManager.Instance.TotalSessionCount);
            Assert.Equal(launchEvents + 1, FlurryTracking.Instance.Records.Count(r => r.Name == "Session_User_Type"));
            Assert.True(FlowManager.Instance.IsViewOnTheStack("ADVERTISEMENT_WARNING"));
        }

        [Fact]
        public void SavedValuesOfEachTypeSurviveARestartAndATamperedFileIsRefused()
        {
            // Reloading first drops values earlier tests left in memory before these saves.
            RestartSaveManager();
            SaveManager saves = SaveManager.Instance;
            saves.Save("Flag", true);
            saves.Save("Count", 42);
            saves.Save("Ratio", 0.75f);
            // The accented letter and embedded quotes check that strings are stored and read back
            // intact.
            saves.Save("Name", "Zoé \"nails\"");
            saves.AddEncryptedKey("Secret");
            saves.Save("Secret", "hidden-value");

            saves = RestartSaveManager();
            Assert.True(saves.Load("Flag", false));
            Assert.Equal(42, saves.Load("Count", 0));
            Assert.Equal(0.75f, saves.Load("Ratio", 0f));
            Assert.Equal("Zoé \"nails\"", saves.Load("Name", string.Empty));
            // Secret is registered as encrypted again on the reloaded manager before it is read.
            saves.AddEncryptedKey("Secret");
            Assert.Equal("hidden-value", saves.Load("Secret", string.Empty));

            // Single also asserts that exactly one save file of this name exists anywhere under
            // the persistent data path.
            string file = Directory.GetFiles(Application.persistentDataPath, "SaveManager.sgsf", SearchOption.AllDirectories).Single();
            Assert.DoesNotContain("hidden-value", File.ReadAllText(file));
            File.WriteAllText(file, File.ReadAllText(file).Replace("42", "99"));

            // After the hand edit of 42 to 99, the test expects the load to refuse the file: Count
            // falls back to its default 0 rather than 99, and a file with the .refused suffix
            // exists beside it.
            saves = RestartSaveManager();
            Assert.Equal(0, saves.Load("Count", 0));
            Assert.True(File.Exists(file + ".refused"));
        }

        [Fact]
        public void ATouchOnAButtonsColliderFiresTheButton()
        {
            // Dropping any existing TouchManager makes Instance create a fresh one whose camera
            // list holds only the camera added below.
            if (!TouchManager.IsInstanceNull)
            {
                Object.DestroyImmediate(TouchManager.Instance.gameObject);
            }
            Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.orthographic = true;
            camera.orthographicSize = 5f;
            // Orthographic size 5 at z -10 facing the origin shows world y from -5 to 5, so the 2
            // by 2 box centred on the origin projects onto the screen.
            camera.transform.position = new Vector3(0f, 0f, -10f);
            TouchManager.Instance.AddCamera(camera);

            GameObject buttonObject = new GameObject("Button");
            buttonObject.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
            UIButton button = buttonObject.AddComponent<UIButton>();
            int fired = 0;
            button.ButtonFiredResponse += () => fired++;
            // One step lets the new components run their start-up before any touch arrives.
            StandInEngine.Step();

            Vector3 onButton = camera.WorldToScreenPoint(Vector3.zero);
            // A tap is a Began and then an Ended on the same point, each followed by its own step
            // so they are handled in separate frames.
            StandInEngine.FeedTouch(0, TouchPhase.Began, onButton);
            StandInEngine.Step();
            StandInEngine.FeedTouch(0, TouchPhase.Ended, onButton);
            StandInEngine.Step();
            Assert.Equal(1, fired);

            // The point (4, 4) lies outside the box's -1 to 1 extent, so this tap hits nothing and
            // fired stays at 1.
            Vector3 offButton = camera.WorldToScreenPoint(new Vector3(4f, 4f, 0f));
            StandInEngine.FeedTouch(0, TouchPhase.Began, offButton);
            StandInEngine.Step();
            StandInEngine.FeedTouch(0, TouchPhase.Ended, offButton);
            StandInEngine.Step();
            Assert.Equal(1, fired);

            // Unregistered and destroyed so later tests don't meet this camera or button.
            TouchManager.Instance.RemoveCamera(camera);
            Object.DestroyImmediate(buttonObject);
            Object.DestroyImmediate(camera.gameObject);
        }

        /// <summary>
        /// Clears an existing instance, then Load reads the save file again, which acts as a
        /// restart; with no instance, Instance creates one before Load runs.
        /// </summary>
        private static SaveManager RestartSaveManager()
        {
            if (!SaveManager.IsInstanceNull)
            {
                SaveManager.Instance.Clear();
            }
            SaveManager.Instance.Load();
            return SaveManager.Instance;
        }
    }
}
