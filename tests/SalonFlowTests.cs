/*
 * Runs the salon's screens end to end through its real flow. Each test registers the scenes it
 * needs with SalonScenes, sets the game mode on PersistantObjectManager and triggers a flow
 * action. It then advances StandInEngine frame by frame, feeding taps and strokes through
 * TouchManager. Views are captured by the scene builders' callbacks when the flow loads them, so
 * they stay null until that load. Results are read back from FlowManager's stack, the save data,
 * ChallengeManager and the engine's logged exceptions, and Dispose undoes the scenes and resets
 * challenge completion.
 */
using System;
using System.IO;
using System.Linq;
using GameEnums;
using StandInServers;
using TelraTia.AgeGates;
using TelraTia.MoreApps;
using TelraTia.PackDefinitionModule;
using UnityEngine;
using Xunit;

namespace NailSalon.Tests
{
    // The salon's screens as their scenes hold them, opened by the flow's actions and driven by touches: the hand
    // screen's steps to the finish snapshot and the payoff, Match This chosen and finished, the
    // challenges' packs, the main menu's more apps.
    public class SalonFlowTests : EngineTest, IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so every test gets fresh cameras,
        /// prefabs and scene builders from this constructor call and loses them in Dispose.
        /// </summary>
        private readonly SalonScenes m_Salon = new SalonScenes();

        public void Dispose()
        {
            m_Salon.Dispose();
            // Completion states live on the shared ChallengeManager, and the star count is read
            // from them, so a challenge left ADVANCED by the Match This test would add a star to
            // every later test's count.
            ChallengeManager.Instance.MatchThisChallenges.ForEach(c => c.CompletionState = Challenge.eCompletionState.NONE);
        }

        // The flow has opened that screen and its opening (zoom, tray scroll) is over.
        private static bool Settle(Func<bool> opened)
        {
            // Waits at most 300 frames for the view and an idle flow, then always runs 60 more
            // frames so opening animations end; a view that never opens still costs those frames
            // but makes the result false.
            bool done = StandInEngine.RunUntil(() => opened() && !FlowManager.Instance.IsBusy, 300);
            StandInEngine.RunFrames(60);
            // The screen only counts as settled once TouchManager handles touches again, so the
            // next tap is fed to a screen that takes it.
            return done && TouchManager.Instance.IsHandlingTouches;
        }

        [Fact]
        public void TheHandScreensChoicesAreSavedItsNailsGoThroughTheStepsAndTheFinishTakesTheSnapshot()
        {
            HandNailSelectionView hand = null;
            PhotoOrModelSelectionView popup = null;
            m_Salon.HandNailSelection(built => hand = built);
            m_Salon.NailSteps();
            // The photo-or-model popup gets its two buttons 200 units apart below the centre; they
            // are placed in the builder so they exist before the flow shows the popup.
            m_Salon.Scene<PhotoOrModelSelectionView>("PhotoOrModelSelection", built =>
            {
                popup = built;
                popup.m_PhotoButton = SalonScenes.Button<UIButton>(popup, "Photo", -100f, -200f);
                popup.m_ModelButton = SalonScenes.Button<UIButton>(popup, "Model", 100f, -200f);
            });
            // The main menu's free-style button; the model hand is kept.
            PersistantObjectManager.Instance.GameMode = eActivityId.FREE_STYLE;
            // Success here is judged by MAIN_MENU being on the flow's stack, not by any view being
            // current.
            Assert.True(m_Salon.OpenAndWait("GO_TO_MAIN_MENU", () => FlowManager.Instance.IsViewOnTheStack("MAIN_MENU")));
            // In free style the hand action opens the photo-or-model popup first; the hand screen
            // only follows the popup's choice.
            Assert.True(m_Salon.OpenAndWait("GO_TO_HAND_NAIL_SELECTION", () => popup != null && FlowManager.Instance.CurrentView == popup));
            m_Salon.Tap(popup.m_ModelButton);
            Assert.True(StandInEngine.RunUntil(() => FlowManager.Instance.CurrentView == hand, 300));
            // Choosing the model sets HandMode to MODEL.
            Assert.Equal(eHandType.MODEL, PersistantObjectManager.Instance.HandMode);

            // One tap on each choice moves it one step, to index 1, so the background, skin tone
            // and shape land on their second entries.
            m_Salon.Tap(hand.m_BackgroundButton);
            m_Salon.Tap(hand.m_SkinToneButton);
            m_Salon.Tap(hand.m_NailShapeButton);
            Assert.Equal(1, SaveManager.Instance.MaterialIndex);
            Assert.Equal(1, SaveManager.Instance.SkinToneIndex);
            // A fresh HandData loaded from the save shows the shape was written out, not only held
            // by the screen.
            HandData saved = new HandData();
            saved.Load();
            Assert.Equal(GameConstants.NAIL_SHAPES[1], saved.ShapeID);

            // The first nail through the four steps, the others through the polish step and back.
            m_Salon.Tap(hand.m_NailButtons[0]);
            // The four steps are visited in this order; each waits until the current view is of
            // the step's type before pressing its Next, and the sticker step's Next leads back to
            // the hand screen.
            foreach (Type step in new[] { typeof(NailPolishView), typeof(NailPatternView), typeof(NailCharacterView), typeof(NailStickerView) })
            {
                Assert.True(Settle(() => step.IsInstanceOfType(FlowManager.Instance.CurrentView)), step.Name);
                m_Salon.Tap(((NailView)FlowManager.Instance.CurrentView).m_NextButton);
            }
            // Nails 1 to 4 only open the polish step and leave it by its hand-view button, whose
            // action returns to the hand screen.
            for (int nail = 1; nail < 5; ++nail)
            {
                Assert.True(Settle(() => FlowManager.Instance.CurrentView == hand));
                m_Salon.Tap(hand.m_NailButtons[nail]);
                Assert.True(Settle(() => FlowManager.Instance.CurrentView is NailPolishView));
                // FindObjectOfType finds the polish scene's PolishHandViewButton, the only one
                // built.
                m_Salon.Tap(UnityEngine.Object.FindObjectOfType<PolishHandViewButton>());
            }
            Assert.True(Settle(() => FlowManager.Instance.CurrentView == hand));
            // Once all five nails have been visited, the finalize button is expected to be shown.
            Assert.True(hand.m_FinalizeButton.gameObject.activeSelf);

            m_Salon.Tap(hand.m_FinalizeButton);
            // HAND_PAYOFF on the stack ends the wait; the snapshot kept in HandPicture is then
            // expected to be 400 by 350.
            Assert.True(StandInEngine.RunUntil(() => FlowManager.Instance.IsViewOnTheStack("HAND_PAYOFF"), 300));
            Assert.Equal(new Vector2Int(400, 350), new Vector2Int(PersistantObjectManager.Instance.HandPicture.width, PersistantObjectManager.Instance.HandPicture.height));
            Assert.Empty(StandInEngine.LoggedExceptions);
        }

        [Fact]
        public void AMatchThisChallengeChosenAndPaintedOnEveryNailIsFinishedAndItsStarsSaved()
        {
            HandNailSelectionView hand = null;
            m_Salon.ChallengeSelection();
            m_Salon.HandNailSelection(built => hand = built);
            m_Salon.NailSteps();
            // The game mode is set before the action that opens the challenge selection.
            PersistantObjectManager.Instance.GameMode = eActivityId.MATCH_THIS;
            Assert.True(m_Salon.OpenAndWait("GO_TO_CHALLENGE_SELECTION_MATCH_THIS", () => FlowManager.Instance.CurrentView is ChallengeSelectionView));
            // 120 frames let the tray lay out its cards; Card only finds buttons that are active
            // in the hierarchy.
            StandInEngine.RunFrames(120);
            // The card's action key is GO_TO_HAND_NAIL_SELECTION, set on the card template in
            // ChallengeSelection.
            m_Salon.Tap(SalonScenes.Card("Challenge01"));

            // Each nail: its button opens the polish step, the challenge's pink painted over it, next back to the hand.
            for (int nail = 0; nail < 5; ++nail)
            {
                Assert.True(Settle(() => FlowManager.Instance.CurrentView == hand));
                m_Salon.Tap(hand.m_NailButtons[nail]);
                Assert.True(Settle(() => FlowManager.Instance.CurrentView is NailPolishView));
                NailPolishView polish = (NailPolishView)FlowManager.Instance.CurrentView;
                // Picks the polish tray's container whose ItemContainer id is Pink.
                m_Salon.Tap(polish.m_DraggableScrollController.ItemContainers.Find(c => c.GetComponent<ItemContainer>().m_ItemId == "Pink").transform);
                // Rows are 5 units apart across the glitter canvas renderer's world bounds; a
                // canvas 100 units high takes 21 strokes, from min.y to max.y inclusive.
                Bounds bounds = PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailGlitterLayer.m_Canvas.m_Renderer.bounds;
                for (float y = bounds.min.y; y <= bounds.max.y; y += 5f)
                {
                    m_Salon.Stroke(new Vector3(bounds.min.x, y, 0f), new Vector3(bounds.max.x, y, 0f));
                }
                m_Salon.Tap(polish.m_NextButton);
            }

            // All met: the finish button comes in by itself, takes the snapshot and opens the payoff.
            Assert.True(StandInEngine.RunUntil(() => FlowManager.Instance.IsViewOnTheStack("HAND_PAYOFF"), 600));
            Assert.NotNull(PersistantObjectManager.Instance.HandPicture);
            Assert.Equal(Challenge.eCompletionState.ADVANCED, ChallengeManager.Instance.GetChallenge("Challenge01").CompletionState);
            // The completion is saved under CHALLENGE_COMPLETED_ plus the challenge name, with the
            // state's name as its value.
            Assert.Equal("ADVANCED", SaveManager.Instance.Load("CHALLENGE_COMPLETED_Challenge01", string.Empty));
            Assert.Equal(1, ChallengeManager.Instance.NumberOfStarsEarned);
            Assert.Empty(StandInEngine.LoggedExceptions);
        }

        [Fact]
        public void AFreeChallengeOpensTheHandScreenAndAPaidOneItsPackInTheStorePopup()
        {
            HandNailSelectionView hand = null;
            m_Salon.ChallengeSelection();
            m_Salon.HandNailSelection(built => hand = built);
            // The main menu's Match This button.
            PersistantObjectManager.Instance.GameMode = eActivityId.MATCH_THIS;
            Assert.True(m_Salon.OpenAndWait("GO_TO_CHALLENGE_SELECTION_MATCH_THIS", () => FlowManager.Instance.CurrentView is ChallengeSelectionView));
            StandInEngine.RunFrames(120);

            // Challenge03 is paid: its tap opens the store popup with its pack as the Product
            // parameter instead of starting the challenge, so no current challenge is set.
            m_Salon.Tap(SalonScenes.Card("Challenge03"));
            Assert.True(StandInEngine.RunUntil(() => FlowManager.Instance.IsViewOnTheStack("STORE_POPUP"), 120));
            Assert.Equal("CutiePack", ((Pack)FlowManager.Instance.CurrentViewNode.Parameters["Product"]).Name);
            Assert.Null(ChallengeManager.Instance.CurrentChallenge);
            // CLOSE returns to the selection, whose cards are still there for the next tap.
            Assert.True(m_Salon.OpenAndWait("CLOSE", () => FlowManager.Instance.CurrentView is ChallengeSelectionView));

            m_Salon.Tap(SalonScenes.Card("Challenge01"));
            // The free Challenge01 opens the hand screen and becomes the current challenge.
            Assert.True(StandInEngine.RunUntil(() => hand != null && FlowManager.Instance.CurrentView == hand, 300));
            Assert.Equal("Challenge01", ChallengeManager.Instance.CurrentChallenge.ChallengeName);
            Assert.Empty(StandInEngine.LoggedExceptions);
        }

        [Fact]
        public void TheMainMenusMoreAppsButtonCyclesTheServersAppsAndAStorePreviewPassedByTheAgeGateLeavesTimeRunning()
        {
            // The server serves the files under MoreApps next to the test binaries and is disposed
            // at the end of the block.
            using (MoreAppsServer server = new MoreAppsServer(0, Path.Combine(AppContext.BaseDirectory, "MoreApps")))
            {
                // The more-apps settings on this server, as the host points them.
                MoreAppsImageDownloader.SERVER_BASE_URL = server.Url;
                // The config's fixed host is replaced by the server's address and the text is
                // registered back as the asset, so the initializer reads the rewritten one.
                string config = Resources.Load<TextAsset>("Configs/MoreApps").text.Replace("http://localhost:5081/", server.Url);
                StandInEngine.AddAsset("Configs/MoreApps", new TextAsset(config));
                // Reachability is turned on before Initialize and turned back off at the end of
                // the test.
                SetInternetReachable(true);
                ScriptableObject.CreateInstance<MoreAppsInitializer>().Initialize();
                string[] images = { "App1", "App2", "MainMenuMask", "MainMenuOutline" };
                // Waits up to 600 frames for both app images and both main-menu images to report
                // SUCCESS.
                Assert.True(RunUntilAnswered(() => images.All(key => MoreAppsImageDownloader.GetImageDataForApp(key).Result == eDownloadResult.SUCCESS), 600));

                // The button prefab and the page's overlay; the content age gate's scene.
                GameObject prefab = m_Salon.Prefab("Prefabs/MoreApps/MoreAppsButtonMainMenu");
                // The button prefab sits at the top right; its icon child carries the renderer and
                // the 60 by 60 collider that taps and textures use.
                prefab.transform.position = new Vector3(330f, 250f, 0f);
                MoreAppsButton prefabButton = prefab.AddComponent<MoreAppsButton>();
                MoreAppsButtonUIPanel panel = SalonScenes.Add<MoreAppsButtonUIPanel>(prefab, "Panel");
                MoreAppsUISpinner spinner = SalonScenes.Add<MoreAppsUISpinner>(panel.gameObject, "Spinner");
                UIButton icon = SalonScenes.Add<UIButton>(spinner.gameObject, "Icon");
                icon.gameObject.AddComponent<MeshRenderer>();
                icon.gameObject.AddComponent<BoxCollider>().size = new Vector3(60f, 60f, 1f);
                // The button's private fields are pointed at the icon, panel and spinner built
                // just above.
                Set(prefabButton, "m_Button", icon);
                Set(prefabButton, "m_MoreAppsUIPanel", panel);
                Set(prefabButton, "m_MoreAppsUISpinner", spinner);
                m_Salon.Prefab("MoreAppsOverlayScreen");
                // The gate is only built when the flow loads the AgeGate scene, so it is read
                // through this accessor later.
                Func<UiTests.Gate> gate = m_Salon.AgeGate();

                MainMenuView menu = null;
                m_Salon.MainMenu(built => menu = built);
                Assert.True(m_Salon.OpenAndWait("GO_TO_MAIN_MENU", () => menu != null && FlowManager.Instance.CurrentView == menu));
                // The button is taken from MoreAppsManager, not from the prefab built above.
                MoreAppsButton button = MoreAppsManager.Instance.CurrentButton;
                Assert.True(StandInEngine.RunUntil(() => button.CurrentStatus == MoreAppsService.eMoreAppsButtonStatus.DISPLAYED, 60));
                Assert.Equal("App1", button.GetCurrentImage());
                // The material's main texture must be the downloaded App1 image itself, and its
                // mask the MainMenuMask image.
                Material material = button.Button.GetComponent<Renderer>().material;
                Assert.Same(MoreAppsImageDownloader.GetImageDataForApp("App1").Image, material.GetTexture("_MainTex"));
                Assert.Same(MoreAppsImageDownloader.GetImageDataForApp("MainMenuMask").Image, material.GetTexture("_MaskTex"));
                // After 200 frames the image is App2 and after 200 more App1 again: with two apps
                // the button turns back to the first.
                StandInEngine.RunFrames(200);
                Assert.Equal("App2", button.GetCurrentImage());
                StandInEngine.RunFrames(200);
                Assert.Equal("App1", button.GetCurrentImage());

                // The page opened by the button once it has turned; its second app's store preview, once the content age
                // gate is passed.
                Assert.True(StandInEngine.RunUntil(() => button.CurrentStatus == MoreAppsService.eMoreAppsButtonStatus.DISPLAYED, 60));
                // The tap opens the more-apps page; two frames let it appear before a link in it
                // is followed.
                m_Salon.Tap(button.Button);
                StandInEngine.RunFrames(2);
                Assert.True(StandInEngine.TapMoreAppsLink("openStorePreview/App2"));
                Assert.True(StandInEngine.RunUntil(() => gate() != null && FlowManager.Instance.CurrentView is AgeGateView, 120));
                // Pressing the right answer passes the gate, after which the flow is expected back
                // on the menu.
                UiTests.Press(gate(), UiTests.RightAnswer(gate()));
                Assert.True(StandInEngine.RunUntil(() => FlowManager.Instance.CurrentView == menu, 180));
                StandInEngine.RunFrames(2);

                // The preview is recorded as tracked, its store link opened, the page gone, and
                // neither the manager nor time left paused.
                Assert.Contains(FlurryTracking.Instance.Records, r => r.Name == "MoreApps.AppStoreShown");
                Assert.Equal("market://details?id=com.example.app2", StandInEngine.LastOpenedUrl);
                Assert.Null(UnityEngine.Object.FindObjectOfType<MoreAppsInterface>());
                Assert.False(MoreAppsManager.Instance.IsPaused);
                Assert.Equal(1f, Time.timeScale);
                Assert.Empty(StandInEngine.LoggedExceptions);
                SetInternetReachable(false);
            }
        }
    }
}
