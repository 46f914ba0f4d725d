using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TelraTia.AgeGates;
using TelraTia.AgeGates.UI;
using TelraTia.BelnoTra;
using TelraTia.BelnoTra.Views.Dialogs;
using TelraTia.Settings.Configurations;
using TelraTia.Settings.Credits;
using TelraTia.Settings.Languages;
using TelraTia.Settings.ButtonEffects;
using TelraTia.Settings.Views.Sections;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace NailSalon.Tests
{
    // Parents' corner, age gate, dialogs and credits (jobs 20, 21, 22, 32), built as their scenes
    // would build them: components added to inactive objects, serialized fields set, then activated.
    public class UiTests : EngineTest, IDisposable
    {
        private readonly List<GameObject> m_Roots = new List<GameObject>();

        public UiTests()
        {
            StandInEngine.Boot();
        }

        public void Dispose()
        {
            m_Roots.ForEach(Object.DestroyImmediate);
        }

        // ---------------------------------------------------------------- age gate (job 21)

        private sealed class Gate
        {
            public AgeGate AgeGate;
            public BUIButton[] Keys;
            public BUIButton Ok;
            public AgeGate.eResult? Result;
        }

        [Theory]
        [InlineData(AgeGate.eChallengeType.SEQUENCE)]
        [InlineData(AgeGate.eChallengeType.MULTIPLICATION)]
        [InlineData(AgeGate.eChallengeType.BIRTH_YEAR)]
        [InlineData(AgeGate.eChallengeType.SHAPE)]
        public void AgeGateChallengeRetriesOnAWrongAnswerThenPassesOnTheRightOne(AgeGate.eChallengeType type)
        {
            Gate gate = MakeGate(type);

            Press(gate, WrongAnswer(gate));
            StandInEngine.RunFrames(90);
            Assert.Null(gate.Result);
            Assert.Equal(1, gate.AgeGate.Challenge.AttemptsCount);

            Press(gate, RightAnswer(gate));
            Assert.True(StandInEngine.RunUntil(() => gate.Result.HasValue, 120));
            Assert.Equal(AgeGate.eResult.SUCCESS, gate.Result);
        }

        [Theory]
        [InlineData(AgeGate.eChallengeType.SEQUENCE)]
        [InlineData(AgeGate.eChallengeType.MULTIPLICATION)]
        [InlineData(AgeGate.eChallengeType.BIRTH_YEAR)]
        public void AgeGateChallengeFailsAfterTheAllowedAttempts(AgeGate.eChallengeType type)
        {
            Gate gate = MakeGate(type);
            gate.AgeGate.MaxRetryCount = 2;

            Press(gate, WrongAnswer(gate));
            StandInEngine.RunFrames(90);
            Press(gate, WrongAnswer(gate));

            Assert.True(StandInEngine.RunUntil(() => gate.Result.HasValue, 120));
            Assert.Equal(AgeGate.eResult.FAILED, gate.Result);
        }

        [Theory]
        [InlineData(AgeGate.eChallengeType.BIRTH_YEAR, true)]
        [InlineData(AgeGate.eChallengeType.AGE, true)]
        [InlineData(AgeGate.eChallengeType.AGE, false)]
        public void MixedAudienceGatesSaveTheBirthYearOfAnAgeInRangeAndFailOtherwise(AgeGate.eChallengeType type, bool inRange)
        {
            SaveManager.Instance.Remove(AgeGate.BIRTHYEAR_SAVE_KEY);
            Gate gate = MakeGate(type, saveBirthYear: true);
            int birthYear = DateTime.Now.Year - 30;

            string answer = type == AgeGate.eChallengeType.AGE ? (inRange ? "30" : "999") : birthYear.ToString();
            Press(gate, answer);
            if (type == AgeGate.eChallengeType.AGE)
            {
                Click(gate.Ok);
            }

            Assert.True(StandInEngine.RunUntil(() => gate.Result.HasValue, 120));
            Assert.Equal(inRange ? AgeGate.eResult.SUCCESS : AgeGate.eResult.FAILED, gate.Result);
            Assert.Equal(inRange ? birthYear : 0, SaveManager.Instance.Load(AgeGate.BIRTHYEAR_SAVE_KEY, 0));
            SaveManager.Instance.Remove(AgeGate.BIRTHYEAR_SAVE_KEY);
        }

        private Gate MakeGate(AgeGate.eChallengeType type, bool saveBirthYear = false)
        {
            GameObject root = Root("AgeGate");
            AgeGateViewUI ui = root.AddComponent<AgeGateViewUI>();
            BUIButton[] digits = Enumerable.Range(0, 10).Select(i => Add<BUIButton>(root, "Key" + i)).ToArray();
            BUIButton[] shapes = Enumerable.Range(0, 4).Select(i => Add<BUIButton>(root, "Shape" + i)).ToArray();
            BUIButton ok = Add<BUIButton>(root, "Ok");
            Set(ui, "m_NumberButtons", digits);
            Set(ui, "m_ShapeButtons", shapes);
            Set(ui, "m_OkButton", ok);
            Set(ui, "m_UserInputText", Add<BUIText>(root, "Input"));
            Set(ui, "m_ChallengePromptText", Add<BUIText>(root, "Prompt"));
            Set(ui, "m_TitleText", Add<BUIText>(root, "Title"));
            AgeGate ageGate = root.AddComponent<AgeGate>();
            Set(ageGate, "m_AgeGateViewUI", ui);
            root.SetActive(true);

            var gate = new Gate { AgeGate = ageGate, Keys = type == AgeGate.eChallengeType.SHAPE ? shapes : digits, Ok = ok };
            ageGate.SaveBirthYear = saveBirthYear;
            ageGate.ChallengeType = type;
            ageGate.ResultReceived += result => gate.Result = result;
            return gate;
        }

        private static string RightAnswer(Gate gate)
        {
            var challenge = gate.AgeGate.Challenge;
            switch (gate.AgeGate.ChallengeType)
            {
                case AgeGate.eChallengeType.BIRTH_YEAR:
                    return (DateTime.Now.Year - 30).ToString();
                case AgeGate.eChallengeType.MULTIPLICATION:
                    int[] factors = challenge.Prompt.Split(new[] { " x ", " = " }, StringSplitOptions.None).Take(2).Select(int.Parse).ToArray();
                    return (factors[0] * factors[1]).ToString();
                case AgeGate.eChallengeType.SHAPE:
                    return Candidates(3, 4).First(challenge.IsValidResponse);
                default:
                    return Candidates(4, 10).First(challenge.IsValidResponse);
            }
        }

        private static string WrongAnswer(Gate gate)
        {
            var challenge = gate.AgeGate.Challenge;
            switch (gate.AgeGate.ChallengeType)
            {
                case AgeGate.eChallengeType.BIRTH_YEAR:
                    return (DateTime.Now.Year + 1).ToString();
                case AgeGate.eChallengeType.SHAPE:
                    return Candidates(3, 4).First(answer => !challenge.IsValidResponse(answer));
                default:
                    int length = RightAnswer(gate).Length;
                    return Candidates(length, 10).First(answer => !challenge.IsValidResponse(answer));
            }
        }

        private static IEnumerable<string> Candidates(int length, int keys)
        {
            int count = (int)Math.Pow(keys, length);
            for (int n = 0; n < count; n++)
            {
                char[] digits = new char[length];
                for (int i = length - 1, rest = n; i >= 0; i--, rest /= keys)
                {
                    digits[i] = (char)('0' + rest % keys);
                }
                yield return new string(digits);
            }
        }

        private static void Press(Gate gate, string answer)
        {
            foreach (char key in answer)
            {
                Click(gate.Keys[key - '0']);
            }
        }

        // ---------------------------------------------------------------- settings (job 20)

        [Theory]
        [InlineData(typeof(MusicSection))]
        [InlineData(typeof(SoundEffectsSection))]
        [InlineData(typeof(VoiceoversSection))]
        public void AudioTogglesSaveThePreferenceAndMuteTheAudioManager(Type sectionType)
        {
            UserPreferences.MusicEnabled = true;
            UserPreferences.SoundEffectsEnabled = true;
            UserPreferences.VoiceoversEnabled = true;

            GameObject root = Root("Section");
            var section = (ToggleSwitchSection)root.AddComponent(sectionType);
            BUIToggleSwitch toggle = Add<BUIToggleSwitch>(root, "Toggle");
            Set(section, "m_ToggleSwitch", toggle);
            root.SetActive(true);
            Assert.True(toggle.isOn);

            toggle.isOn = false;

            if (sectionType == typeof(MusicSection))
            {
                Assert.False(UserPreferences.MusicEnabled);
                Assert.True(AudioManager.Instance.IsMusicMuted);
            }
            else if (sectionType == typeof(SoundEffectsSection))
            {
                Assert.False(UserPreferences.SoundEffectsEnabled);
                Assert.True(AudioManager.Instance.IsSFXMuted);
            }
            else
            {
                Assert.False(UserPreferences.VoiceoversEnabled);
                Assert.False(AudioManager.Instance.IsVOEnabled);
            }
            toggle.isOn = true;
        }

        [Fact]
        public void LanguageSectionMakesAButtonPerLanguageAndSwitchesLanguage()
        {
            // As LocalizationInitializer sets it from the default LocalizationSettings.
            LocalizationManager.Instance.UseCustomLocale = true;
            LocalizationManager.Instance.ChangeLanguageTo(SystemLanguage.English);
            GameObject template = Root("Template");
            template.SetActive(true);
            LanguageToggleButton prefab = template.AddComponent<LanguageToggleButton>();
            GameObject root = Root("Languages");
            LanguageSection section = root.AddComponent<LanguageSection>();
            BUIToggleGroup group = Add<BUIToggleGroup>(root, "Group");
            Set(section, "m_ToggleGroup", group);
            Set(section, "m_TogglePrefab", prefab);
            root.SetActive(true);

            LanguageToggleButton[] buttons = group.GetComponentsInChildren<LanguageToggleButton>();
            Assert.Equal(new[] { SystemLanguage.English, SystemLanguage.French }, buttons.Select(b => b.Data.Language));
            Assert.True(buttons[0].isOn);

            buttons[1].isOn = true;

            Assert.False(buttons[0].isOn);
            Assert.Equal(SystemLanguage.French, LocalizationManager.Instance.CurrentSystemLanguage);
            buttons[0].isOn = true;
        }

        [Fact]
        public void RestorePurchasesButtonAsksTheStoreToRestore()
        {
            RenmeRio.Instance.InternetIsReachableCallback("true");
            GameObject root = Root("Restore");
            root.SetActive(true);
            BUIButton button = root.AddComponent<BUIButton>();
            root.AddComponent<RestorePurchasesButtonEffect>();
            int restores = 0;
            Action counted = () => restores++;
            TelraTia.UnityIAP.Store.PurchaseRestoreSucceeded += counted;
            TelraTia.UnityIAP.Store.PurchaseRestoreFailed += counted;

            Click(button);

            Assert.True(StandInEngine.RunUntil(() => restores > 0, 300));
            TelraTia.UnityIAP.Store.PurchaseRestoreSucceeded -= counted;
            TelraTia.UnityIAP.Store.PurchaseRestoreFailed -= counted;
            RenmeRio.Instance.InternetIsReachableCallback("false");
        }

        // ---------------------------------------------------------------- dialogs (job 22)

        [Fact]
        public void DialogBuilderShowsADialogWhoseButtonsCallBack()
        {
            BUIButton confirm = null;
            BUIButton cancel = null;
            DialogPromptView view = null;
            StandInEngine.SceneBuilders["DialogPrompt"] = scene =>
            {
                GameObject root = new GameObject("DialogPrompt", typeof(RectTransform));
                root.SetActive(false);
                view = root.AddComponent<DialogPromptView>();
                confirm = Add<BUIButton>(root, "Confirm");
                cancel = Add<BUIButton>(root, "Cancel");
                Set(confirm, "m_Text", Add<BUIText>(confirm.gameObject, "Text"));
                Set(view, "m_ConfirmButton", confirm);
                Set(view, "m_CancelButton", cancel);
                Set(view, "m_Message", Add<BUIText>(root, "Message"));
                Set(view, "m_Title", Add<BUIText>(root, "Title"));
                root.SetActive(true);
            };

            bool hadFlowManager = !FlowManager.IsInstanceNull;
            FlowManager.PrewarmInstance(); // As the start creates it.
            int confirmed = 0;
            int cancelled = 0;
            var dialog = new DialogBuilder { MessageText = "Delete?", ConfirmButtonText = "Yes", CancelButtonText = "No" };
            dialog.Confirmed += () => confirmed++;
            dialog.Cancelled += () => cancelled++;
            dialog.ShowDialog();

            Assert.True(StandInEngine.RunUntil(() => view != null && FlowManager.Instance.CurrentView == view, 120));
            Assert.Equal("Yes", confirm.Text.Value);
            Click(confirm);
            Click(cancel);
            Assert.Equal(1, confirmed);
            Assert.Equal(1, cancelled);

            FlowManager.Instance.TriggerAction("CLOSE");
            Assert.True(StandInEngine.RunUntil(() => view == null, 120));
            StandInEngine.SceneBuilders.Remove("DialogPrompt");
            if (!hadFlowManager)
            {
                Object.DestroyImmediate(FlowManager.Instance.gameObject);
            }
        }

        // ---------------------------------------------------------------- credits (job 32)

        [Fact]
        public void CreditsSectionShowsTheSectionsOfTheCreditsData()
        {
            CreditsConfiguration credits = ScriptableObject.CreateInstance<CreditsConfiguration>();
            credits.Load();
            Assert.False(string.IsNullOrEmpty(credits.Content));

            GameObject root = Root("Credits");
            CreditsSection section = root.AddComponent<CreditsSection>();
            BUIExpandableLayoutElement expandable = Add<BUIExpandableLayoutElement>(root, "Expandable");
            BUITextContent content = Add<BUITextContent>(expandable.gameObject, "Content");
            Set(section, "m_ExpandableSection", expandable);
            Set(section, "m_ContentDisplay", content);
            root.SetActive(true);

            section.Configuration = SettingsConfigurationWithCredits();
            expandable.Open();

            string shown = string.Join("\n", content.GetComponentsInChildren<BUIText>().Select(text => text.Value));
            Assert.Equal(credits.Content, shown);
            Assert.Contains("Nail Salon", shown);
        }

        private static SettingsConfiguration SettingsConfigurationWithCredits()
        {
            SettingsConfiguration config = ScriptableObject.CreateInstance<SettingsConfiguration>();
            config.Load();
            return config;
        }

        // ---------------------------------------------------------------- helpers

        // A scene's root object, inactive until its serialized fields are set; destroyed after the test.
        private GameObject Root(string name)
        {
            GameObject root = new GameObject(name, typeof(RectTransform));
            root.SetActive(false);
            m_Roots.Add(root);
            return root;
        }

        private static T Add<T>(GameObject parent, string name) where T : Component
        {
            GameObject obj = new GameObject(name, typeof(RectTransform));
            obj.transform.SetParent(parent.transform, false);
            return obj.AddComponent<T>();
        }

        private static void Click(BUIButton button)
        {
            button.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
        }

    }
}
