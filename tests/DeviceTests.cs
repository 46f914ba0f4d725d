using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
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


        // Frames at 60 fps, with a little real time for a loopback answer to come in.
        static bool RunUntilAnswered(Func<bool> condition, int maxFrames)
        {
            for (int frame = 0; frame < maxFrames && !condition(); frame++)
            {
                StandInEngine.Step();
                Thread.Sleep(2);
            }
            return condition();
        }

        // ---------------------------------------------------------------- deep links (job 28)

        [Fact]
        public void ADeepLinkReachesItsHandlerPlainOrWrappedInJson()
        {
            TestDeepLinks.Received.Clear();
            DeepLinkManager.PrewarmInstance();
            GameObject listener = DeepLinkManager.Instance.gameObject;
            listener.SendMessage("OnOpenUrl", "nailsalon://open/store/2");
            listener.SendMessage("OnOpenUrl", "{\"url\":\"nailsalon://open/gallery/1\"}");
            listener.SendMessage("OnOpenUrl", "nailsalon://open/store");

            Assert.Equal(new[] { "store/2", "gallery/1" }, TestDeepLinks.Received);
        }

        // ---------------------------------------------------------------- validated time (job 29)

        // One UDP socket on loopback that answers (or not) one NTP request with the given time.
        sealed class NtpStandIn : IDisposable
        {
            readonly UdpClient m_Udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            public readonly ManualResetEventSlim Asked = new ManualResetEventSlim();
            public int Port { get { return ((IPEndPoint)m_Udp.Client.LocalEndPoint).Port; } }

            public NtpStandIn(DateTime? answer)
            {
                new Thread(() =>
                {
                    try
                    {
                        IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                        byte[] request = m_Udp.Receive(ref from);
                        Asked.Set();
                        if (answer.HasValue && request.Length == 48)
                        {
                            byte[] reply = new byte[48];
                            reply[0] = 0x1C;
                            ulong ms = (ulong)(answer.Value - new DateTime(1900, 1, 1)).TotalMilliseconds;
                            ulong seconds = ms / 1000;
                            ulong fraction = ((ms % 1000) * 0x100000000L) / 1000;
                            for (int i = 0; i < 4; i++)
                            {
                                reply[40 + i] = (byte)(seconds >> (24 - 8 * i));
                                reply[44 + i] = (byte)(fraction >> (24 - 8 * i));
                            }
                            m_Udp.Send(reply, reply.Length, from);
                        }
                    }
                    catch (SocketException) { }
                    catch (ObjectDisposedException) { }
                }) { IsBackground = true }.Start();
            }

            public void Dispose() { m_Udp.Close(); }
        }

        [Fact]
        public void NtpTimeFromTheLocalServerIsTrustedAndATimeoutReportsFailure()
        {
            // Offline first, as the plugin reports before a connection: validated time sends no new request meanwhile,
            // and the flip to reachable below makes it refresh. A request of an earlier start must end first: NTPTime runs one at a time.
            RenmeRio.Instance.SendMessage("InternetIsReachableCallback", "false");
            System.Reflection.FieldInfo updating = typeof(NTPTime).GetField("m_IsUpdatingTime", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            Assert.True(RunUntilAnswered(() => !(bool)updating.GetValue(null), 3600));
            DateTime serverTime = new DateTime(2030, 5, 4, 3, 2, 1, DateTimeKind.Utc);
            using (NtpStandIn server = new NtpStandIn(serverTime))
            {
                NTPTime.Server = "127.0.0.1";
                NTPTime.Port = server.Port;
                DateTime? received = null;
                bool timedOut = false;
                NTPTime.RequestInternetTime(t => received = t, () => timedOut = true, 5f);

                Assert.True(RunUntilAnswered(() => received.HasValue || timedOut, 600));
                Assert.False(timedOut);
                Assert.Equal(serverTime, DateTime.SpecifyKind(received.Value, DateTimeKind.Utc));
            }

            using (NtpStandIn silent = new NtpStandIn(null))
            {
                NTPTime.Port = silent.Port;
                bool received = false;
                bool timedOut = false;
                NTPTime.RequestInternetTime(t => received = true, () => timedOut = true, 0.5f);

                Assert.True(silent.Asked.Wait(5000));
                Assert.True(RunUntilAnswered(() => timedOut, 120));
                StandInEngine.RunFrames(10);
                Assert.False(received);
            }

            // ValidatedTime asks the same server when the internet is reachable, and trusts its answer.
            using (NtpStandIn server = new NtpStandIn(DateTime.UtcNow))
            {
                NTPTime.Port = server.Port;
                bool trusted = false;
                Action<bool> onTrust = t => trusted = t;
                ValidatedTime.TrustChanged += onTrust;
                RenmeRio.Instance.SendMessage("InternetIsReachableCallback", "true");
                ValidatedTime.PrewarmInstance();

                Assert.True(RunUntilAnswered(() => trusted, 600));
                Assert.True(ValidatedTime.IsTrusted);
                ValidatedTime.TrustChanged -= onTrust;
                RenmeRio.Instance.SendMessage("InternetIsReachableCallback", "false");
            }
            NTPTime.Server = "localhost";
            NTPTime.Port = 123;
        }

        [Fact]
        public void ValidatedTimeStaysTrustedOfflinePastItsRefreshIntervalWithoutAskingNtp()
        {
            ValidatedTime.PrewarmInstance();
            using (NtpStandIn server = new NtpStandIn(DateTime.UtcNow))
            {
                NTPTime.Server = "127.0.0.1";
                NTPTime.Port = server.Port;
                RenmeRio.Instance.SendMessage("InternetIsReachableCallback", "true");
                Assert.True(RunUntilAnswered(() => ValidatedTime.IsTrusted, 600));
            }
            // No answer from now on. Over five minutes at 100 frames a second, the refresh interval (300 s) passes.
            using (NtpStandIn silent = new NtpStandIn(null))
            {
                NTPTime.Port = silent.Port;
                StandInEngine.FrameTime = 0.01f;
                StandInEngine.RunFrames(31000);
                StandInEngine.FrameTime = 1f / 60f;

                Assert.True(ValidatedTime.IsTrusted);
                Assert.False(silent.Asked.IsSet);
            }
            RenmeRio.Instance.SendMessage("InternetIsReachableCallback", "false");
            NTPTime.Server = "localhost";
            NTPTime.Port = 123;
        }

        // ---------------------------------------------------------------- movies (job 27)

        [Fact]
        public void AMovieCannotBeSkippedBeforeItsDelayThenSkipsAndCallsBack()
        {
            NativeMoviePlayerView view = null;
            NativeMoviePlayerSkipComponent skip = null;
            UIButton button = null;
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
            FlowManager.Instance.LaunchFromScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene(), false);
            // The skip button goes under the anchor that fits the GUI camera's aspect (the game's camera prefabs are not written).
            Camera guiCamera = new GameObject("GUICamera").AddComponent<Camera>();
            CameraManager.Instance.RegisterCamera("GUICamera", guiCamera, false);

            LocalVideoResource movie = ScriptableObject.CreateInstance<LocalVideoResource>();
            Set(movie, "m_VideoFileName", "Intro");
            Set(movie, "m_OnSkipOrCompleteAction", "CLOSE");
            Set(movie, "m_SkipDelay", 1.0f);
            List<string> events = new List<string>();
            NativeMoviePlayer.Play(movie, events.Add);

            Assert.True(StandInEngine.RunUntil(() => view != null && FlowManager.Instance.CurrentView == view, 120));
            Assert.True(NativeMoviePlayer.IsPlaying);
            skip.SkipTimer = movie.SkipDelay;

            skip.OnNotify(button, ButtonComponent.ButtonState.ButtonFire);
            StandInEngine.RunFrames(10);
            Assert.True(NativeMoviePlayer.IsPlaying);
            Assert.Empty(events);

            StandInEngine.RunFrames(60);
            skip.OnNotify(button, ButtonComponent.ButtonState.ButtonFire);
            Assert.True(StandInEngine.RunUntil(() => events.Count > 0, 120));
            Assert.True(NativeMoviePlayer.LastMovieSkipped);
            Assert.Equal(new[] { NativeMoviePlayerView.ON_MOVIE_PLAYER_CLOSED }, events);
            Assert.False(NativeMoviePlayer.IsPlaying);
            StandInEngine.SceneBuilders.Remove("NativeMoviePlayer");
            CameraManager.Instance.UnregisterCamera("GUICamera");
            UnityEngine.Object.Destroy(guiCamera.gameObject);
        }

        // ---------------------------------------------------------------- web view (job 26)

        [Fact]
        public void TheWebViewOpensWithItsOptionsAndItsNativeCloseCallsBack()
        {
            int closed = 0;
            NativeWebViewManager.Instance.OpenNativeWebView("https://www.example/help",
                TelraTia.NativeUtilities.NativeWebView.NativeWebViewOption.OnClose(() => closed++));
            Assert.True(NativeWebViewManager.Instance.IsWebViewOpen);

            NativeWebViewManager.Instance.SendMessage("HandleWebViewCallback", "NOT_A_CALLBACK");
            Assert.Equal(0, closed);
            NativeWebViewManager.Instance.CloseCurrentWebView();

            Assert.Equal(1, closed);
            Assert.False(NativeWebViewManager.Instance.IsWebViewOpen);
        }

        // ---------------------------------------------------------------- more apps (job 25)

        [Fact]
        public void MoreAppsImagesDownloadFromTheLocalServerAndAreCached()
        {
            Texture2D icon = new Texture2D(4, 4);
            byte[] png = icon.EncodeToPNG();
            int requests = 0;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (HttpListener http = new HttpListener())
            {
                http.Prefixes.Add("http://127.0.0.1:" + port + "/");
                http.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (http.IsListening)
                        {
                            HttpListenerContext context = http.GetContext();
                            Interlocked.Increment(ref requests);
                            bool found = context.Request.Url.AbsolutePath == "/MoreApps/app1/button.png";
                            context.Response.StatusCode = found ? 200 : 404;
                            context.Response.Headers["Last-Modified"] = "Tue, 01 Jan 2030 00:00:00 GMT";
                            if (found && context.Request.HttpMethod == "GET")
                            {
                                context.Response.OutputStream.Write(png, 0, png.Length);
                            }
                            context.Response.Close();
                        }
                    }
                    catch (HttpListenerException) { }
                    catch (ObjectDisposedException) { }
                }) { IsBackground = true }.Start();

                string serverBaseUrl = MoreAppsImageDownloader.SERVER_BASE_URL;
                MoreAppsImageDownloader.SERVER_BASE_URL = "http://127.0.0.1:" + port + "/MoreApps/";
                MoreAppsImageDownloader.AddImageRequest("app1");
                MoreAppsImageDownloader.AddImageRequest("app2");
                bool done = false;
                MoreAppsManager.Instance.StartCoroutine(MoreAppsImageDownloader.DownloadImages(() => done = true));

                Assert.True(RunUntilAnswered(() => done, 600));
                MoreAppsImageDownloader.SERVER_BASE_URL = serverBaseUrl;
                Assert.Equal(eDownloadResult.SUCCESS, MoreAppsImageDownloader.GetImageDataForApp("app1").Result);
                Assert.Equal(eDownloadResult.ERROR, MoreAppsImageDownloader.GetImageDataForApp("app2").Result);
                Assert.Equal(1, MoreAppsImageDownloader.GetNumberOfAvailableAppIcons());
                Assert.True(File.Exists(Path.Combine(MoreAppsImageDownloader.BASE_PATH, "app1", "button.png")));
                Assert.True(File.Exists(Path.Combine(MoreAppsImageDownloader.BASE_PATH, "MoreAppsImageManifest.json")));
                http.Stop();
            }
        }

        // ---------------------------------------------------------------- permissions (job 30)

        [Fact]
        public void ThePermissionPromptAnsweredThroughItsCallbackIsSavedAndTwoRefusalsQuit()
        {
            StandInEngine.QuitRequested = false;
            GameObject obj = new GameObject("OBBDownloader");
            obj.AddComponent<OBBDownloaderView>();
            // The explanation popup answers on the next frame; the answer is saved, then the request goes out.
            StandInEngine.RunFrames(2);
            Assert.False(SaveManager.Instance.Load("INITIAL_EXPLANATION_KEY", true));

            // The device refuses: its callback comes back by message, the player is asked again, then the app quits.
            obj.SendMessage("OnRequestPermissionsResult");
            StandInEngine.RunFrames(5);
            Assert.False(StandInEngine.QuitRequested);
            obj.SendMessage("OnRequestPermissionsResult");
            StandInEngine.RunFrames(5);
            Assert.True(StandInEngine.QuitRequested);

            StandInEngine.QuitRequested = false;
            UnityEngine.Object.Destroy(obj);
            StandInEngine.RunFrames(1);
        }
    }
}
