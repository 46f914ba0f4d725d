/*
 * Tests ChallengeManager and LocalizationManager directly against hand-made Nail objects, with no
 * flow or scenes. MakeNail builds a nail whose canvas evaluation is handed a polish id, so a
 * hand's colours are chosen per finger without any painting, and MakeHand keys one such nail by
 * every eFingerType. The constructor sets up configuration and an English custom locale; Dispose
 * destroys every created object, clears the current challenge and completion states and restores
 * the locale setting.
 */
using System;
using System.Collections.Generic;
using GameEnums;
using UnityEngine;
using Xunit;

namespace NailSalon.Tests
{
    // The salon's play pieces as the hand scene joins them: challenges against nails, localized strings
    // following the language.
    public class SalonSceneTests : EngineTest, IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the setting from
        /// before the constructor forces it on.
        /// </summary>
        private readonly bool m_CustomLocale = LocalizationManager.Instance.UseCustomLocale;
        /// <summary>
        /// Every object made through Create is kept here for Dispose to destroy.
        /// </summary>
        private readonly List<GameObject> m_Created = new List<GameObject>();

        // What the start's Configuration and Localization initializers set up before these screens open.
        public SalonSceneTests()
        {
            ConfigurationManager.Instance.Initialize();
            LocalizationManager.Instance.UseCustomLocale = true;
            LocalizationManager.Instance.ChangeLanguageTo(SystemLanguage.English);
        }

        public void Dispose()
        {
            m_Created.ForEach(UnityEngine.Object.DestroyImmediate);
            ChallengeManager.Instance.ResetCurrentChallenge();
            ChallengeManager.Instance.MatchThisChallenges.ForEach(c => c.CompletionState = Challenge.eCompletionState.NONE);
            LocalizationManager.Instance.UseCustomLocale = m_CustomLocale;
        }

        private GameObject Create(string name)
        {
            GameObject gameObject = new GameObject(name);
            m_Created.Add(gameObject);
            return gameObject;
        }

        // A nail as the nail prefab holds it: its layers, the glitter canvas scored by its evaluation.
        private Nail MakeNail(eFingerType finger, string polishId)
        {
            GameObject anchor = Create("Anchor" + finger);
            GameObject nailObject = Create("Nail" + finger);
            nailObject.transform.parent = anchor.transform;
            Nail nail = nailObject.AddComponent<Nail>();
            nail.m_NailType = finger;

            nail.m_NailGlitterLayer = Create("Glitter").AddComponent<NailsGlitterLayer>();
            GlitterCanvas canvas = Create("Canvas").AddComponent<GlitterCanvas>();
            // The evaluation is given the polish id outright, so the requirement checks see that
            // colour without any strokes.
            canvas.m_Evaluation = canvas.gameObject.AddComponent<NorleRiaCanvasEvaluation>();
            canvas.m_Evaluation.ForcedEvaluationCheckpointPointID = polishId;
            nail.m_NailGlitterLayer.m_Canvas = canvas;
            nail.m_NailPatternLayer = Create("Pattern").AddComponent<NailPatternsLayer>();
            nail.m_NailCharacterLayer = Create("Characters").AddComponent<NailStickersLayer>();
            nail.m_NailStickersLayer = Create("Stickers").AddComponent<NailStickersLayer>();
            return nail;
        }

        private Dictionary<eFingerType, Nail> MakeHand(Func<eFingerType, string> polish)
        {
            Dictionary<eFingerType, Nail> hand = new Dictionary<eFingerType, Nail>();
            // One nail per value of eFingerType, keyed by that value.
            foreach (eFingerType finger in Enum.GetValues(typeof(eFingerType)))
            {
                hand.Add(finger, MakeNail(finger, polish(finger)));
            }
            return hand;
        }

        [Fact]
        public void ChallengesLoadAndANailThatMeetsOneCountsItsStarAndTitle()
        {
            ChallengeManager manager = ChallengeManager.Instance;
            Assert.Equal(new[] { "Challenge01", "Challenge02", "Challenge03" }, manager.MatchThisChallenges.ConvertAll(c => c.ChallengeName).ToArray());
            Challenge pink = manager.GetChallenge("Challenge01");
            Assert.Equal("Nail01", pink.NailShape);
            Assert.Equal(0, manager.NumberOfStarsEarned);
            Assert.Equal(ePlayerTitle.DESIGNER_TITLE_01, manager.GetPlayerTitle());

            manager.SetCurrentChallenge("Challenge01");
            // Ring red, all others pink: the thumb meets Challenge01 and the ring does not, so the
            // whole hand fails, while an all-pink hand passes.
            Dictionary<eFingerType, Nail> missing = MakeHand(finger => finger == eFingerType.RING ? "Red" : "Pink");
            Assert.True(manager.CheckNailRequirementsMet(missing, eFingerType.THUMB));
            Assert.False(manager.CheckNailRequirementsMet(missing, eFingerType.RING));
            Assert.False(manager.CheckAllNailRequirementsMet(missing, eActivityId.MATCH_THIS));
            Assert.True(manager.CheckAllNailRequirementsMet(MakeHand(finger => "Pink"), eActivityId.MATCH_THIS));

            // A pattern needs its id, colour and a slider within 0.2 of its scale.
            manager.SetCurrentChallenge("Challenge02");
            Nail index = MakeNail(eFingerType.INDEX, "White");
            Dictionary<eFingerType, Nail> patterned = new Dictionary<eFingerType, Nail> { { eFingerType.INDEX, index } };
            index.m_NailPatternLayer.UpdatePatternTexture("PatternHearts", ePatternType.PATTERN, false);
            index.m_NailPatternLayer.UpdateColor("Red", false);
            index.m_NailPatternLayer.SliderRatio = 0.95f;
            // Worked numbers, with the pattern's scale at 0.5 as the last assertion shows: 0.95 is
            // 0.45 off and fails, 0.6 is 0.1 off and passes.
            Assert.False(manager.CheckActivityRequirementsMet(eNailViewActivity.PATTERNS, patterned, eFingerType.INDEX));
            index.m_NailPatternLayer.SliderRatio = 0.6f;
            Assert.True(manager.CheckActivityRequirementsMet(eNailViewActivity.PATTERNS, patterned, eFingerType.INDEX));
            // A passing check leaves the slider on the required 0.5.
            Assert.Equal(0.5f, index.m_NailPatternLayer.SliderRatio);

            // Setting the state both saves it and raises the star count from 0 to 1, which moves
            // the title up one rank.
            pink.CompletionState = Challenge.eCompletionState.ADVANCED;
            Assert.Equal(1, manager.NumberOfStarsEarned);
            Assert.Equal("ADVANCED", SaveManager.Instance.Load("CHALLENGE_COMPLETED_Challenge01", string.Empty));
            Assert.Equal(ePlayerTitle.DESIGNER_TITLE_02, manager.GetPlayerTitle());
            Assert.Equal("Apprentice Designer", manager.GetLocalizedPlayerTitle());
        }

        [Fact]
        public void ChangingTheLanguageRaisesLocaleChangedAndTheStringsFollow()
        {
            LocalizationManager localization = LocalizationManager.Instance;
            int changes = 0;
            Action onChange = () => changes++;
            localization.LocaleChanged += onChange;
            try
            {
                // The language is already English from the constructor, yet this call still
                // counts: two calls make two changes.
                localization.ChangeLanguageTo(SystemLanguage.English);
                Assert.Equal("My Album", localization.GetLocalizedString("TITLE_ALBUM"));
                // The Android form of a key wins over its plain one.
                Assert.Equal("In-app purchases are turned off in the Google Play settings of this device.", localization.GetLocalizedString("STORE_IAP_DISABLED"));

                localization.ChangeLanguageTo(SystemLanguage.French);
                Assert.Equal("Mon album", localization.GetLocalizedString("TITLE_ALBUM"));
                // The chosen language is saved as its SystemLanguage number.
                Assert.Equal((int)SystemLanguage.French, SaveManager.Instance.Load("LOCALIZATION_LANGUAGE", -1));
                Assert.Equal(2, changes);
            }
            finally
            {
                localization.LocaleChanged -= onChange;
                // The finally block restores English and drops the handler even when an assertion
                // fails.
                localization.ChangeLanguageTo(SystemLanguage.English);
            }
        }
    }
}
