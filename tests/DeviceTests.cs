/*
 * Covers device-facing services under StandInEngine: deep links dispatched to attributed static
 * methods, and NTP time and ValidatedTime trust against a local NtpServer. It also covers the
 * native movie player's skip delay, native web view callbacks, MoreApps image download and caching
 * against a local MoreAppsServer, storage permission flows and saving a photo to the library.
 * Native callbacks are simulated with SendMessage to the managers' GameObjects or direct OnNotify
 * calls. Time passes only through RunFrames, RunUntil and RunUntilAnswered. Static settings
 * (NTPTime.Server and Port, SERVER_BASE_URL, internet reachability, the refused-permissions
 * variable) are shared, so the tests that change them set them back before they return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StandInServers;
using TelraTia.MoreApps;
using TelraTia.Utilities;
using TelraTia.Utilities.DeepLinks;
using TelraTia.VideoResources;
using UnityEngine;
using Xunit;

namespace NailSalon.Tests
{
    // Deep links handled by a class of the tests, as the game's handlers would be.
    public class TestDeepLinks : IDeepLinkHandler
    {
        /// <summary>
        /// Static, so the test reads it without finding the handler instance; each test clears it
        /// first.
        /// </summary>
        public static readonly List<string> Received = new List<string>();

        [DeepLink("nailsalon://open")]
        static void Open(string view, int page)
        {
            Received.Add(view + "/" + page);
        }
    }

    public class DeviceTests : EngineTest
    {
        public DeviceTests()
        {
            StandInEngine.Boot();
        }


        // ---------------------------------------------------------------- deep links

        [Fact]
        public void ADeepLinkReachesItsHandlerPlainOrWrappedInJson()
        {
            TestDeepLinks.Received.Clear();
            // Creates the listener object before any message is sent to it.
            DeepLinkManager.PrewarmInstance();
            GameObject listener = DeepLinkManager.Instance.gameObject;
            // SendMessage calls OnOpenUrl at once, so Received can be checked with no frames run.
            listener.SendMessage("OnOpenUrl", "nailsalon://open/store/2");
            // A JSON object's "url" field is unwrapped and dispatched like a plain link.
            listener.SendMessage("OnOpenUrl", "{\"url\":\"nailsalon://open/gallery/1\"}");
            // This link lacks the page parameter, and the expected list shows it is not delivered.
            listener.SendMessage("OnOpenUrl", "nailsalon://open/store");

            Assert.Equal(new[] { "store/2", "gallery/1" }, TestDeepLinks.Received);
        }

        // ---------------------------------------------------------------- validated time

        [Fact]
        public void NtpTimeFromTheStandInIsTrustedAndAClosedPortGivesTheTimeout()
        {
            // Offline first: validated time sends no new request meanwhile, and the flip to reachable below makes it
            // refresh. A request of an earlier start must end first: NTPTime runs one at a time.
            StandInEngine.SetInternetReachability(NetworkReachability.NotReachable);
            // The private static flag is read by reflection so the test can wait out a request
            // still in flight.
            FieldInfo updating = typeof(NTPTime).GetField("m_IsUpdatingTime", BindingFlags.Static | BindingFlags.NonPublic);
            Assert.True(RunUntilAnswered(() => !(bool)updating.GetValue(null), 3600));
            // server.Port gives the port it listens on, and the client is pointed at it below.
            using (NtpServer server = new NtpServer(0))
            {
                NTPTime.Server = "localhost";
                NTPTime.Port = server.Port;
                DateTime? received = null;
                bool timedOut = false;
                NTPTime.RequestInternetTime(t => received = t, () => timedOut = true, 5f);

                Assert.True(RunUntilAnswered(() => received.HasValue || timedOut, 600));
                Assert.False(timedOut);
                // The received time is taken as UTC and must fall within the last ten seconds.
                Assert.InRange(DateTime.SpecifyKind(received.Value, DateTimeKind.Utc), DateTime.UtcNow.AddSeconds(-10), DateTime.UtcNow);

                // ValidatedTime asks the same server when the internet becomes reachable, and trusts its answer.
                bool trusted = false;
                // Kept in a variable so that the same delegate can be unsubscribed after the
                // check.
                Action<bool> onTrust = t => trusted = t;
                ValidatedTime.TrustChanged += onTrust;
                ValidatedTime.PrewarmInstance();
                StandInEngine.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
                Assert.True(RunUntilAnswered(() => trusted, 600));
                Assert.True(ValidatedTime.IsTrusted);
                ValidatedTime.TrustChanged -= onTrust;
                StandInEngine.SetInternetReachability(NetworkReachability.NotReachable);
                // Waits for any refresh to finish, so the server is disposed with no request in
                // flight.
                Assert.True(RunUntilAnswered(() => !(bool)updating.GetValue(null), 600));
            }

            // No address for the server's name: the caller gets its timeout, even with no timer (as validated time asks).
            NTPTime.Server = "no-such-host.invalid";
            bool unknownTimedOut = false;
            NTPTime.RequestInternetTime(null, () => unknownTimedOut = true);
            Assert.True(RunUntilAnswered(() => unknownTimedOut, 300));
            NTPTime.Server = "localhost";

            // The server is gone (its port closed, as offline): the caller gets its timeout at once, not its timer's.
            bool closedReceived = false;
            bool closedTimedOut = false;
            // The server was disposed above, so its port is closed. At 1/60 s a frame, 300 frames
            // are 5 s, well under the 60 s timer, so only an immediate timeout passes.
            NTPTime.RequestInternetTime(t => closedReceived = true, () => closedTimedOut = true, 60f);
            Assert.True(RunUntilAnswered(() => closedTimedOut, 300));
            Assert.False(closedReceived);
            NTPTime.Server = "localhost";
            // 123 is the standard NTP port.
            NTPTime.Port = 123;
        }

        [Fact]
        public void ValidatedTimeStaysTrustedOfflinePastItsRefreshIntervalWithoutAskingNtp()
        {
            ValidatedTime.PrewarmInstance();
            using (NtpServer server = new NtpServer(0))
            {
                NTPTime.Server = "localhost";
                NTPTime.Port = server.Port;
                StandInEngine.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
                Assert.True(RunUntilAnswered(() => ValidatedTime.IsTrusted, 600));
                // Counts requests after trust is reached, so any later request would show.
                int asked = server.Requests;

                // Over five minutes at 100 frames a second, the refresh interval (300 s) passes.
                StandInEngine.FrameTime = 0.01f;
                // 31000 frames × 0.01 s = 310 s, past the 300 s refresh interval.
                StandInEngine.RunFrames(31000);
                StandInEngine.FrameTime = 1f / 60f;

                Assert.True(ValidatedTime.IsTrusted);
                // An unchanged count shows no request went out while offline.
                Assert.Equal(asked, server.Requests);
            }
            StandInEngine.SetInternetReachability(NetworkReachability.NotReachable);
            NTPTime.Server = "localhost";
            NTPTime.Port = 123;
        }

        // ---------------------------------------------------------------- movies

        [Fact]
        public void AMovieCannotBeSkippedBeforeItsDelayThenSkipsAndCallsBack()
        {
            NativeMoviePlayerView view = null;
            NativeMoviePlayerSkipComponent skip = null;
            UIButton button = null;
            // Builds the player scene when FlowManager loads it. The skip object stays inactive
            // until m_Button is set, because Unity delays Awake on an inactive object.
            StandInEngine.SceneBuilders["NativeMoviePlayer"] = scene =>
            {
                GameObject root = new GameObject("NativeMoviePlayer");
                view = root.AddComponent<NativeMoviePlayerView>();
                GameObject touch = new GameObject("SkipArea");
                touch.transform.SetParent(root.transform);
                touch.SetActive(false);
                skip = touch.AddComponent<NativeMoviePlayerSkipComponent>();
                button = new GameObject("SkipButton").AddComponent<UIButton>();
                button.transform.SetParent(touch.transform);
                Set(skip, "m_Button", button);
                touch.SetActive(true);
            };
            // Starts the flow so views can be pushed.
            FlowManager.Instance.LaunchFromScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene(), false);
            // The skip button goes under the anchor that fits the GUI camera's aspect (the game's camera prefabs are not written).
            Camera guiCamera = new GameObject("GUICamera").AddComponent<Camera>();
            CameraManager.Instance.RegisterCamera("GUICamera", guiCamera, false);

            LocalVideoResource movie = ScriptableObject.CreateInstance<LocalVideoResource>();
            Set(movie, "m_VideoFileName", "Intro");
            // The close action runs whether the movie is skipped or completes.
            Set(movie, "m_OnSkipOrCompleteAction", "CLOSE");
            Set(movie, "m_SkipDelay", 1.0f);
            List<string> events = new List<string>();
            NativeMoviePlayer.Play(movie, events.Add);

            Assert.True(StandInEngine.RunUntil(() => view != null && FlowManager.Instance.CurrentView == view, 120));
            Assert.True(NativeMoviePlayer.IsPlaying);
            // Starts the skip countdown from the movie's 1 s delay.
            skip.SkipTimer = movie.SkipDelay;

            skip.OnNotify(button, ButtonComponent.ButtonState.ButtonFire);
            // At 1/60 s a frame, 10 frames are about 0.17 s, under the delay, so the first press
            // is ignored.
            StandInEngine.RunFrames(10);
            Assert.True(NativeMoviePlayer.IsPlaying);
            Assert.Empty(events);

            StandInEngine.RunFrames(60);
            // 70 frames in all are about 1.17 s, past the 1 s delay, so this press skips.
            skip.OnNotify(button, ButtonComponent.ButtonState.ButtonFire);
            Assert.True(StandInEngine.RunUntil(() => events.Count > 0, 120));
            Assert.True(NativeMoviePlayer.LastMovieSkipped);
            Assert.Equal(new[] { NativeMoviePlayerView.ON_MOVIE_PLAYER_CLOSED }, events);
            Assert.False(NativeMoviePlayer.IsPlaying);
            // Removes the builder and camera so later tests start without them.
            StandInEngine.SceneBuilders.Remove("NativeMoviePlayer");
            CameraManager.Instance.UnregisterCamera("GUICamera");
            UnityEngine.Object.Destroy(guiCamera.gameObject);
        }

        // ---------------------------------------------------------------- web view

        [Fact]
        public void TheWebViewOpensWithItsOptionsAndItsNativeCloseCallsBack()
        {
            int closed = 0;
            List<string> events = new List<string>();
            NativeWebViewManager.Instance.OpenNativeWebView("https://www.example/help",
                TelraTia.NativeUtilities.NativeWebView.NativeWebViewOption.OnClose(() => closed++),
                TelraTia.NativeUtilities.NativeWebView.NativeWebViewOption.OnPageLoad(() => events.Add("loaded")),
                TelraTia.NativeUtilities.NativeWebView.NativeWebViewOption.OnTimeout(() => events.Add("timed out")));
            Assert.True(NativeWebViewManager.Instance.IsWebViewOpen);

            // An unknown callback name is ignored; it neither closes the view nor adds an event.
            NativeWebViewManager.Instance.SendMessage("HandleWebViewCallback", "NOT_A_CALLBACK");
            NativeWebViewManager.Instance.SendMessage("HandleWebViewCallback", "PAGE_LOAD");
            NativeWebViewManager.Instance.SendMessage("HandleWebViewCallback", "TIMEOUT");
            // Page-load and timeout callbacks run their own options and leave the close callback
            // alone.
            Assert.Equal(0, closed);
            Assert.Equal(new[] { "loaded", "timed out" }, events);
            // Closing from code runs OnClose exactly once and marks the view closed.
            NativeWebViewManager.Instance.CloseCurrentWebView();

            Assert.Equal(1, closed);
            Assert.False(NativeWebViewManager.Instance.IsWebViewOpen);
        }

        // ---------------------------------------------------------------- more apps

        [Fact]
        public void MoreAppsImagesOfTheConfiguredLocationDownloadFromTheStandInAndAreCached()
        {
            // Serves the MoreApps folder copied next to the test binaries.
            using (MoreAppsServer server = new MoreAppsServer(0, Path.Combine(AppContext.BaseDirectory, "MoreApps")))
            {
                // Kept so the downloader's static URL can be restored.
                string serverBaseUrl = MoreAppsImageDownloader.SERVER_BASE_URL;
                MoreAppsImageDownloader.SERVER_BASE_URL = server.Url;
                // The initializer reads the configuration and starts downloading the icons of its
                // locations.
                ScriptableObject.CreateInstance<MoreAppsInitializer>().Initialize();

                // MainMenu lists App1 and App2, so two icons are expected.
                Assert.True(RunUntilAnswered(() => MoreAppsImageDownloader.GetNumberOfAvailableAppIcons() == 2, 600));
                Assert.Equal(new[] { "App1", "App2" }, MoreAppsManager.Instance.Configuration.GetLocationEntry("MainMenu").Apps);
                Assert.True(File.Exists(Path.Combine(MoreAppsImageDownloader.BASE_PATH, "App1", "button.png")));
                Assert.True(File.Exists(Path.Combine(MoreAppsImageDownloader.BASE_PATH, "MoreAppsImageManifest.json")));

                // An app the server does not have fails and leaves the others.
                MoreAppsImageDownloader.AddImageRequest("App3");
                bool done = false;
                // The downloader is a coroutine, so it needs a MonoBehaviour host; the manager
                // instance serves.
                MoreAppsManager.Instance.StartCoroutine(MoreAppsImageDownloader.DownloadImages(() => done = true));
                Assert.True(RunUntilAnswered(() => done, 600));
                // Restored before the asserts, because a failing assert throws and would otherwise
                // leave the URL pointing at a disposed server.
                MoreAppsImageDownloader.SERVER_BASE_URL = serverBaseUrl;
                Assert.Equal(eDownloadResult.ERROR, MoreAppsImageDownloader.GetImageDataForApp("App3").Result);
                // The failed App3 leaves the two earlier icons counted.
                Assert.Equal(2, MoreAppsImageDownloader.GetNumberOfAvailableAppIcons());
            }

            string folder = Path.Combine(StandInEngine.DataFolder, "MoreAppsServer");
            // The second server serves copies of App1's button under new app names.
            foreach (string app in new[] { "AppB", "AppC" })
            {
                Directory.CreateDirectory(Path.Combine(folder, app));
                File.Copy(Path.Combine(AppContext.BaseDirectory, "MoreApps", "App1", "button.png"), Path.Combine(folder, app, "button.png"));
            }
            using (MoreAppsServer server = new MoreAppsServer(0, folder))
            {
                string serverBaseUrl = MoreAppsImageDownloader.SERVER_BASE_URL;
                MoreAppsImageDownloader.SERVER_BASE_URL = server.Url;
                // AppB has not changed on the server since it was cached, AppC has: AppC's old copy is downloaded again.
                File.WriteAllText(Path.Combine(MoreAppsImageDownloader.BASE_PATH, "MoreAppsImageManifest.json"), "{ \"AppB\": 4102444800, \"AppC\": 1 }");
                foreach (string app in new[] { "AppB", "AppC" })
                {
                    Directory.CreateDirectory(Path.Combine(MoreAppsImageDownloader.BASE_PATH, app));
                    // The content "old" marks a file that has not been downloaded again.
                    File.WriteAllText(Path.Combine(MoreAppsImageDownloader.BASE_PATH, app, "button.png"), "old");
                    MoreAppsImageDownloader.AddImageRequest(app);
                }
                bool done = false;
                MoreAppsManager.Instance.StartCoroutine(MoreAppsImageDownloader.DownloadImages(() => done = true));
                Assert.True(RunUntilAnswered(() => done, 600));
                MoreAppsImageDownloader.SERVER_BASE_URL = serverBaseUrl;
                Assert.Equal("old", File.ReadAllText(Path.Combine(MoreAppsImageDownloader.BASE_PATH, "AppB", "button.png")));
                Assert.NotEqual("old", File.ReadAllText(Path.Combine(MoreAppsImageDownloader.BASE_PATH, "AppC", "button.png")));
            }
        }

        // ---------------------------------------------------------------- permissions

        [Fact]
        public void TheStoragePermissionIsExplainedAskedAndGrantedThenTheTargetedSceneLoads()
        {
            Assert.False(Permissions.AreRequiredPermissionsGranted());
            // Adding the view starts the permission flow; the frames below let it run.
            GameObject obj = new GameObject("OBBDownloader");
            obj.AddComponent<OBBDownloaderView>();
            // The explanation popup answers on the next frame and its answer is saved; the request goes out, the
            // device's user grants it and the plugin calls back.
            StandInEngine.RunFrames(5);

            // Loading with a default of true returns false, so the saved answer was read rather
            // than the default.
            Assert.False(SaveManager.Instance.Load("INITIAL_EXPLANATION_KEY", true));
            Assert.Equal(Permissions.eStatusType.GRANTED, Permissions.GetDeviceStatus(Permissions.eMediaType.STORAGE));
            // Unity's == reports a destroyed object as null, so this checks that the view's object
            // was destroyed.
            Assert.True(obj == null);
            Assert.Equal("AppLauncher", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.False(StandInEngine.QuitRequested);
        }

        [Fact]
        public void AStoragePermissionTheUserRefusesIsExplainedAndAskedAgainThenTheGameQuits()
        {
            // Makes the device refuse the storage request until the variable is cleared below.
            Environment.SetEnvironmentVariable("NAILSALON_REFUSED_PERMISSIONS", "STORAGE");
            string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            GameObject obj = new GameObject("OBBDownloader");
            obj.AddComponent<OBBDownloaderView>();
            // Explanation, request refused, explanation again, request refused again, the go-to-settings prompt: quit.
            Assert.True(StandInEngine.RunUntil(() => StandInEngine.QuitRequested, 30));
            Environment.SetEnvironmentVariable("NAILSALON_REFUSED_PERMISSIONS", null);

            // After the refusals the status is still UNKNOWN, not GRANTED.
            Assert.Equal(Permissions.eStatusType.UNKNOWN, Permissions.GetDeviceStatus(Permissions.eMediaType.STORAGE));
            Assert.Equal(scene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.True(obj != null);
            // Reset so later tests do not see a quit request.
            StandInEngine.QuitRequested = false;
            UnityEngine.Object.Destroy(obj);
        }

        // ---------------------------------------------------------------- save to the photo library

        [Fact]
        public void AGalleryPhotoGoesToThePhotoLibraryOnceItsPermissionIsGranted()
        {
            // Named GalleryFull so the launched flow makes it the current view.
            View view = new GameObject("GalleryFull").AddComponent<View>();
            FlowManager.Instance.LaunchFromScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene(), false);
            Assert.True(StandInEngine.RunUntil(() => FlowManager.Instance.CurrentView == view, 60));
            Assert.Equal(Permissions.eStatusType.UNKNOWN, Permissions.GetDeviceStatus(Permissions.eMediaType.STORAGE));
            // The count before saving, so the wait below looks only for a new record.
            int saved = FlurryTracking.Instance.Records.Count(r => r.Name == "Album_Picture_Device_Saved");

            SharingController.AddToPhotoLibrary(new Texture2D(8, 8), "Gallery_Photo");
            Assert.True(StandInEngine.RunUntil(() => FlurryTracking.Instance.Records.Count(r => r.Name == "Album_Picture_Device_Saved") > saved, 10));

            Assert.Equal(Permissions.eStatusType.GRANTED, Permissions.GetDeviceStatus(Permissions.eMediaType.STORAGE));
            // The photo library is the Pictures folder under the engine's data folder.
            string[] photos = Directory.GetFiles(Path.Combine(StandInEngine.DataFolder, "Pictures"), "*.png", SearchOption.AllDirectories);
            Assert.Single(photos);
            // A width of 8 shows the saved file holds the texture that was passed in.
            Assert.Equal(8, LoadPng(photos[0]).width);
            Assert.Equal("Succeed", FlurryTracking.Instance.Records.Last(r => r.Name == "Album_Picture_Device_Saved").Parameters["result"]);
            UnityEngine.Object.Destroy(view.gameObject);
        }

        static Texture2D LoadPng(string path)
        {
            // LoadImage replaces the 2×2 size with the PNG's own size, so the returned texture has
            // the file's dimensions.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(path));
            return texture;
        }
    }
}
