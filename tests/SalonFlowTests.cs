using System;
using GameEnums;
using TelraTia.PackDefinitionModule;
using UnityEngine;
using Xunit;

namespace NailSalon.Tests
{
    // The salon's screens as their scenes hold them, opened by the flow's actions and driven by touches: the hand
    // screen's steps to the finish snapshot and the payoff (job 12), Match This chosen and finished (job 16), the
    // challenges' packs (job 19).
    public class SalonFlowTests : EngineTest, IDisposable
    {
        private readonly SalonScenes m_Salon = new SalonScenes();

        public void Dispose()
        {
            m_Salon.Dispose();
            ChallengeManager.Instance.MatchThisChallenges.ForEach(c => c.CompletionState = Challenge.eCompletionState.NONE);
        }

        // The flow has opened that screen and its opening (zoom, tray scroll) is over.
        private static bool Settle(Func<bool> opened)
        {
            bool done = StandInEngine.RunUntil(() => opened() && !FlowManager.Instance.IsBusy, 300);
            StandInEngine.RunFrames(60);
            return done && TouchManager.Instance.IsHandlingTouches;
        }

        [Fact]
        public void TheHandScreensChoicesAreSavedItsNailsGoThroughTheStepsAndTheFinishTakesTheSnapshot()
        {
            HandNailSelectionView hand = null;
            PhotoOrModelSelectionView popup = null;
            m_Salon.HandNailSelection(built => hand = built);
            m_Salon.NailSteps();
            m_Salon.Scene<PhotoOrModelSelectionView>("PhotoOrModelSelection", built =>
            {
                popup = built;
                popup.m_PhotoButton = SalonScenes.Button<UIButton>(popup, "Photo", -100f, -200f);
                popup.m_ModelButton = SalonScenes.Button<UIButton>(popup, "Model", 100f, -200f);
            });
            // The main menu's free-style button; the model hand is kept.
            PersistantObjectManager.Instance.GameMode = eActivityId.FREE_STYLE;
            Assert.True(m_Salon.OpenAndWait("GO_TO_MAIN_MENU", () => FlowManager.Instance.IsViewOnTheStack("MAIN_MENU")));
            Assert.True(m_Salon.OpenAndWait("GO_TO_HAND_NAIL_SELECTION", () => popup != null && FlowManager.Instance.CurrentView == popup));
            m_Salon.Tap(popup.m_ModelButton);
            Assert.True(StandInEngine.RunUntil(() => FlowManager.Instance.CurrentView == hand, 300));
            Assert.Equal(eHandType.MODEL, PersistantObjectManager.Instance.HandMode);

            m_Salon.Tap(hand.m_BackgroundButton);
            m_Salon.Tap(hand.m_SkinToneButton);
            m_Salon.Tap(hand.m_NailShapeButton);
            Assert.Equal(1, SaveManager.Instance.MaterialIndex);
            Assert.Equal(1, SaveManager.Instance.SkinToneIndex);
            HandData saved = new HandData();
            saved.Load();
            Assert.Equal(GameConstants.NAIL_SHAPES[1], saved.ShapeID);

            // The first nail through the four steps, the others through the polish step and back.
            m_Salon.Tap(hand.m_NailButtons[0]);
            foreach (Type step in new[] { typeof(NailPolishView), typeof(NailPatternView), typeof(NailCharacterView), typeof(NailStickerView) })
            {
                Assert.True(Settle(() => step.IsInstanceOfType(FlowManager.Instance.CurrentView)), step.Name);
                m_Salon.Tap(((NailView)FlowManager.Instance.CurrentView).m_NextButton);
            }
            for (int nail = 1; nail < 5; ++nail)
            {
                Assert.True(Settle(() => FlowManager.Instance.CurrentView == hand));
                m_Salon.Tap(hand.m_NailButtons[nail]);
                Assert.True(Settle(() => FlowManager.Instance.CurrentView is NailPolishView));
                m_Salon.Tap(UnityEngine.Object.FindObjectOfType<PolishHandViewButton>());
            }
            Assert.True(Settle(() => FlowManager.Instance.CurrentView == hand));
            Assert.True(hand.m_FinalizeButton.gameObject.activeSelf);

            m_Salon.Tap(hand.m_FinalizeButton);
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
            PersistantObjectManager.Instance.GameMode = eActivityId.MATCH_THIS;
            Assert.True(m_Salon.OpenAndWait("GO_TO_CHALLENGE_SELECTION_MATCH_THIS", () => FlowManager.Instance.CurrentView is ChallengeSelectionView));
            StandInEngine.RunFrames(120);
            m_Salon.Tap(SalonScenes.Card("Challenge01"));

            // Each nail: its button opens the polish step, the challenge's pink painted over it, next back to the hand.
            for (int nail = 0; nail < 5; ++nail)
            {
                Assert.True(Settle(() => FlowManager.Instance.CurrentView == hand));
                m_Salon.Tap(hand.m_NailButtons[nail]);
                Assert.True(Settle(() => FlowManager.Instance.CurrentView is NailPolishView));
                NailPolishView polish = (NailPolishView)FlowManager.Instance.CurrentView;
                m_Salon.Tap(polish.m_DraggableScrollController.ItemContainers.Find(c => c.GetComponent<ItemContainer>().m_ItemId == "Pink").transform);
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

            m_Salon.Tap(SalonScenes.Card("Challenge03"));
            Assert.True(StandInEngine.RunUntil(() => FlowManager.Instance.IsViewOnTheStack("STORE_POPUP"), 120));
            Assert.Equal("CutiePack", ((Pack)FlowManager.Instance.CurrentViewNode.Parameters["Product"]).Name);
            Assert.Null(ChallengeManager.Instance.CurrentChallenge);
            Assert.True(m_Salon.OpenAndWait("CLOSE", () => FlowManager.Instance.CurrentView is ChallengeSelectionView));

            m_Salon.Tap(SalonScenes.Card("Challenge01"));
            Assert.True(StandInEngine.RunUntil(() => hand != null && FlowManager.Instance.CurrentView == hand, 300));
            Assert.Equal("Challenge01", ChallengeManager.Instance.CurrentChallenge.ChallengeName);
            Assert.Empty(StandInEngine.LoggedExceptions);
        }
    }
}
