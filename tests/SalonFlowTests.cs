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
