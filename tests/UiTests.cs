/*
 * Builds the parents' corner sections, the age gate, dialogs and albums by hand the way their
 * scenes would, then drives them with clicks, toggles and flow actions on StandInEngine. Root
 * makes an inactive, tracked scene root and Add hangs a component on a new child; serialized
 * fields are set before activation so components wake with their wiring in place. Scenes that
 * FlowManager loads are built by closures put in StandInEngine.SceneBuilders, which capture the
 * built objects for the asserts. The age gate helpers work out right and wrong answers from the
 * live challenge and type them as key indices through Press. Dispose destroys the tracked roots,
 * removes this class's scene builders and destroys FlowManager when a test created it.
 */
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
    // Parents' corner, albums, age gate, dialogs and credits, built as their scenes
    // would build them: components added to inactive objects, serialized fields set, then activated.
    public class UiTests : EngineTest, IDisposable
    {
        /// <summary>
        /// Roots made by Root, all destroyed in Dispose; objects built by the SceneBuilders
        /// closures are not in this list.
        /// </summary>
        private readonly List<GameObject> m_Roots = new List<GameObject>();
        /// <summary>
        /// True when a test found no FlowManager and PrewarmInstance made one, so Dispose destroys
        /// only a manager this test created.
        /// </summary>
        private bool m_MadeFlowManager;

        public UiTests()
        {
            StandInEngine.Boot();
            // As LocalizationInitializer sets it from the default LocalizationSettings.
            LocalizationManager.Instance.UseCustomLocale = true;
            // English so the prompts and dialog texts compared below are the English strings.
            LocalizationManager.Instance.ChangeLanguageTo(SystemLanguage.English);
        }

        public void Dispose()
        {
            // Destroying a root takes its children with it.
            m_Roots.ForEach(Object.DestroyImmediate);
            // Builders registered by tests in this class; GalleryFullView is removed by its own
            // test.
            foreach (string scene in new[] { "DialogPrompt", "AgeGate", "Gallery" })
            {
                StandInEngine.SceneBuilders.Remove(scene);
            }
            if (m_MadeFlowManager)
            {
                Object.DestroyImmediate(FlowManager.Instance.gameObject);
            }
        }

        // ---------------------------------------------------------------- age gate

        internal sealed class Gate
        {
            public AgeGate AgeGate;
            public BUIButton[] Digits;
            public BUIButton[] Shapes;
            public BUIButton Ok;
            public BUIText Title;
            public BUIText Input;
            /// <summary>
            /// Null until the gate raises ResultReceived; tests wait on HasValue.
            /// </summary>
            public AgeGate.eResult? Result;

            // The keypad the challenge asks for.
            public BUIButton[] Keys
            {
                // Shape challenges are answered on the four shape buttons, all others on the ten
                // digit keys; Press indexes into whichever this returns.
                get { return AgeGate.ChallengeType == AgeGate.eChallengeType.SHAPE ? Shapes : Digits; }
            }
        }

        [Theory]
        [InlineData(AgeGate.eChallengeType.SEQUENCE, "Type these numbers:")]
        [InlineData(AgeGate.eChallengeType.MULTIPLICATION, "Solve this multiplication:")]
        [InlineData(AgeGate.eChallengeType.BIRTH_YEAR, "Enter your year of birth:")]
        [InlineData(AgeGate.eChallengeType.SHAPE, "Tap these shapes in order:")]
        public void AgeGateChallengeShowsItsPromptRetriesOnAWrongAnswerThenPassesOnTheRightOne(AgeGate.eChallengeType type, string title)
        {
            Gate gate = MakeGate(type);
            Assert.Equal(title, gate.Title.Value);

            // A wrong answer shows "Try again"; 90 frames later the gate has raised no result and
            // counts one attempt.
            Press(gate, WrongAnswer(gate));
            Assert.Equal("Try again", gate.Input.Value);
            StandInEngine.RunFrames(90);
            Assert.Null(gate.Result);
            Assert.Equal(1, gate.AgeGate.Challenge.AttemptsCount);

            // The right answer to the same challenge then ends in SUCCESS within the limit of 120.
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
            // Two wrong answers, with frames between them so the retry can settle, use up both
            // allowed attempts and end in FAILED.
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
            // Removed first so a year saved by an earlier test can't satisfy the final check, and
            // again at the end for later tests.
            SaveManager.Instance.Remove(AgeGate.BIRTHYEAR_SAVE_KEY);
            Gate gate = MakeGate(type, saveBirthYear: true);
            int birthYear = DateTime.Now.Year - 30;

            // The age challenge takes an age, 30 in range and 999 out of it; the birth year
            // challenge takes the year 30 years back.
            string answer = type == AgeGate.eChallengeType.AGE ? (inRange ? "30" : "999") : birthYear.ToString();
            Press(gate, answer);
            // Only the age challenge needs the OK button; the birth year is submitted from the
            // keys alone.
            if (type == AgeGate.eChallengeType.AGE)
            {
                Click(gate.Ok);
            }

            Assert.True(StandInEngine.RunUntil(() => gate.Result.HasValue, 120));
            Assert.Equal(inRange ? AgeGate.eResult.SUCCESS : AgeGate.eResult.FAILED, gate.Result);
            // A passed gate saves the year that matches the answer, the current year minus 30 in
            // both cases; a failed one saves nothing, so Load returns its default 0.
            Assert.Equal(inRange ? birthYear : 0, SaveManager.Instance.Load(AgeGate.BIRTHYEAR_SAVE_KEY, 0));
            SaveManager.Instance.Remove(AgeGate.BIRTHYEAR_SAVE_KEY);
        }

        private Gate MakeGate(AgeGate.eChallengeType type, bool saveBirthYear = false)
        {
            // The root stays inactive while BuildGate sets fields and is activated once the wiring
            // is complete.
            GameObject root = Root("AgeGate");
            Gate gate = BuildGate(root);
            root.SetActive(true);

            // These settings are applied after activation; ResultReceived stores the outcome on
            // the Gate.
            gate.AgeGate.SaveBirthYear = saveBirthYear;
            gate.AgeGate.ChallengeType = type;
            gate.AgeGate.ResultReceived += result => gate.Result = result;
            return gate;
        }

        // The age gate's screen as its scene holds it: keypads, texts, the gate (the root stays inactive).
        internal static Gate BuildGate(GameObject root)
        {
            AgeGateViewUI ui = root.AddComponent<AgeGateViewUI>();
            // Keys are made in index order, Key0 to Key9 and Shape0 to Shape3, so an array index
            // equals the digit that Press types.
            BUIButton[] digits = Enumerable.Range(0, 10).Select(i => Add<BUIButton>(root, "Key" + i)).ToArray();
            BUIButton[] shapes = Enumerable.Range(0, 4).Select(i => Add<BUIButton>(root, "Shape" + i)).ToArray();
            BUIButton ok = Add<BUIButton>(root, "Ok");
            Set(ui, "m_NumberButtons", digits);
            Set(ui, "m_ShapeButtons", shapes);
            Set(ui, "m_OkButton", ok);
            var gate = new Gate { Digits = digits, Shapes = shapes, Ok = ok, Input = Add<BUIText>(root, "Input"), Title = Add<BUIText>(root, "Title") };
            Set(ui, "m_UserInputText", gate.Input);
            Set(ui, "m_ChallengePromptText", Add<BUIText>(root, "Prompt"));
            Set(ui, "m_TitleText", gate.Title);
            // AgeGate is added last and handed the view UI, so on activation it finds that UI
            // already wired.
            gate.AgeGate = root.AddComponent<AgeGate>();
            Set(gate.AgeGate, "m_AgeGateViewUI", ui);
            return gate;
        }

        internal static string RightAnswer(Gate gate)
        {
            // Answers are worked out from the challenge as generated, not from fixed values.
            var challenge = gate.AgeGate.Challenge;
            switch (gate.AgeGate.ChallengeType)
            {
                case AgeGate.eChallengeType.BIRTH_YEAR:
                    // The year 30 years back, the same age the mixed-audience test uses.
                    return (DateTime.Now.Year - 30).ToString();
                case AgeGate.eChallengeType.MULTIPLICATION:
                    // The prompt is split on " x " and " = " and its first two parts parsed: "7 x
                    // 8 = " gives 7 and 8, so the answer is "56".
                    int[] factors = challenge.Prompt.Split(new[] { " x ", " = " }, StringSplitOptions.None).Take(2).Select(int.Parse).ToArray();
                    return (factors[0] * factors[1]).ToString();
                case AgeGate.eChallengeType.SHAPE:
                    // A shape answer is three taps from four shapes: the first of the 64
                    // candidates the challenge accepts.
                    return Candidates(3, 4).First(challenge.IsValidResponse);
                default:
                    // Other challenges are tried as four digits, the first of up to 10000 strings
                    // the challenge accepts.
                    return Candidates(4, 10).First(challenge.IsValidResponse);
            }
        }

        private static string WrongAnswer(Gate gate)
        {
            var challenge = gate.AgeGate.Challenge;
            switch (gate.AgeGate.ChallengeType)
            {
                case AgeGate.eChallengeType.BIRTH_YEAR:
                    // The year after the current one, which no birth year can be.
                    return (DateTime.Now.Year + 1).ToString();
                case AgeGate.eChallengeType.SHAPE:
                    // The first three-shape sequence the challenge rejects.
                    return Candidates(3, 4).First(answer => !challenge.IsValidResponse(answer));
                default:
                    // Same length as the right answer, then the first candidate of that length the
                    // challenge rejects.
                    int length = RightAnswer(gate).Length;
                    return Candidates(length, 10).First(answer => !challenge.IsValidResponse(answer));
            }
        }

        private static IEnumerable<string> Candidates(int length, int keys)
        {
            // Yields every string of length characters over the first keys digits, in counting
            // order: length 3 and keys 4 give 4^3 = 64 strings, "000" to "333".
            int count = (int)Math.Pow(keys, length);
            for (int n = 0; n < count; n++)
            {
                char[] digits = new char[length];
                // Fills from the last place, taking rest % keys and then dividing: n = 6 with keys
                // 4 gives 2, then 1, then 0, so "012".
                for (int i = length - 1, rest = n; i >= 0; i--, rest /= keys)
                {
                    digits[i] = (char)('0' + rest % keys);
                }
                yield return new string(digits);
            }
        }

        internal static void Press(Gate gate, string answer)
        {
            foreach (char key in answer)
            {
                // Each character is a key index: '7' clicks Keys[7], so answers must use
                // characters from '0' up to one less than the keypad's size.
                Click(gate.Keys[key - '0']);
            }
        }

        // ---------------------------------------------------------------- settings

        [Theory]
        [InlineData(typeof(MusicSection))]
        [InlineData(typeof(SoundEffectsSection))]
        [InlineData(typeof(VoiceoversSection))]
        public void AudioTogglesSaveThePreferenceAndMuteTheAudioManager(Type sectionType)
        {
            // All three preferences start on, so whichever section is tested starts with its
            // toggle on.
            UserPreferences.MusicEnabled = true;
            UserPreferences.SoundEffectsEnabled = true;
            UserPreferences.VoiceoversEnabled = true;

            GameObject root = Root("Section");
            // The section is added by its type and reached through its ToggleSwitchSection base.
            var section = (ToggleSwitchSection)root.AddComponent(sectionType);
            BUIToggleSwitch toggle = Add<BUIToggleSwitch>(root, "Toggle");
            Set(section, "m_ToggleSwitch", toggle);
            root.SetActive(true);
            // On activation the section shows the saved preference.
            Assert.True(toggle.isOn);

            // Switching off saves the preference and mutes the matching audio; voiceovers report
            // IsVOEnabled, so that check expects false.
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
            // Switched back on so later tests start with the preference enabled.
            toggle.isOn = true;
        }

        [Fact]
        public void LanguageSectionMakesAButtonPerLanguageAndSwitchesLanguage()
        {
            // The template is active and outside the group; the section copies it per language.
            GameObject template = Root("Template");
            template.SetActive(true);
            LanguageToggleButton prefab = template.AddComponent<LanguageToggleButton>();
            GameObject root = Root("Languages");
            LanguageSection section = root.AddComponent<LanguageSection>();
            BUIToggleGroup group = Add<BUIToggleGroup>(root, "Group");
            Set(section, "m_ToggleGroup", group);
            Set(section, "m_TogglePrefab", prefab);
            root.SetActive(true);

            // One button per language under the group, English then French, with the current
            // English one selected.
            LanguageToggleButton[] buttons = group.GetComponentsInChildren<LanguageToggleButton>();
            Assert.Equal(new[] { SystemLanguage.English, SystemLanguage.French }, buttons.Select(b => b.Data.Language));
            Assert.True(buttons[0].isOn);

            // Selecting French deselects English through the toggle group and switches the
            // localization language.
            buttons[1].isOn = true;

            Assert.False(buttons[0].isOn);
            Assert.Equal(SystemLanguage.French, LocalizationManager.Instance.CurrentSystemLanguage);
            // Restored to English for later tests.
            buttons[0].isOn = true;
        }

        [Fact]
        public void RestorePurchasesButtonAsksTheStoreToRestore()
        {
            // Online so the restore request can go out; set back offline at the end.
            SetInternetReachable(true);
            GameObject root = Root("Restore");
            root.SetActive(true);
            BUIButton button = root.AddComponent<BUIButton>();
            root.AddComponent<RestorePurchasesButtonEffect>();
            int restores = 0;
            // One counter on both outcomes: the test checks only that the store answered the
            // request.
            Action counted = () => restores++;
            TelraTia.UnityIAP.Store.PurchaseRestoreSucceeded += counted;
            TelraTia.UnityIAP.Store.PurchaseRestoreFailed += counted;

            // Click calls the button's pointer handler directly with a left-button event, without
            // any raycast.
            Click(button);

            Assert.True(StandInEngine.RunUntil(() => restores > 0, 300));
            TelraTia.UnityIAP.Store.PurchaseRestoreSucceeded -= counted;
            TelraTia.UnityIAP.Store.PurchaseRestoreFailed -= counted;
            SetInternetReachable(false);
        }

        // ---------------------------------------------------------------- dialogs

        [Fact]
        public void DialogBuilderShowsADialogWhoseButtonsCallBack()
        {
            // Registers the dialog scene builder and makes sure a FlowManager exists.
            Dialog shown = DialogScene();
            int confirmed = 0;
            int cancelled = 0;
            var dialog = new DialogBuilder { MessageText = "Delete?", ConfirmButtonText = "Yes", CancelButtonText = "No" };
            dialog.Confirmed += () => confirmed++;
            dialog.Cancelled += () => cancelled++;
            dialog.ShowDialog();

            // The dialog is open once its view is the flow's current view.
            Assert.True(StandInEngine.RunUntil(() => shown.IsOpen, 120));
            Assert.Equal("Yes", shown.Confirm.Text.Value);
            // Each button calls back only its own handler, once per click.
            Click(shown.Confirm);
            Click(shown.Cancel);
            Assert.Equal(1, confirmed);
            Assert.Equal(1, cancelled);

            // CLOSE leaves the dialog; its destroyed view compares equal to null under Unity's
            // equality.
            FlowManager.Instance.TriggerAction("CLOSE");
            Assert.True(StandInEngine.RunUntil(() => shown.View == null, 120));
        }

        [Fact]
        public void PrivacyPolicyButtonShowsTheNoInternetDialogOfflineAndOpensThePolicyAfterTheAgeGateOnline()
        {
            Dialog dialog = DialogScene();
            Gate gate = null;
            // The age gate scene as MakeGate builds it, plus an AgeGateView holding the gate; gate
            // is captured once the flow loads the scene.
            StandInEngine.SceneBuilders["AgeGate"] = scene =>
            {
                GameObject gateRoot = new GameObject("AgeGate", typeof(RectTransform));
                gateRoot.SetActive(false);
                gate = BuildGate(gateRoot);
                Set(gateRoot.AddComponent<AgeGateView>(), "m_AgeGate", gate.AgeGate);
                gateRoot.SetActive(true);
            };
            GameObject root = Root("PrivacyPolicy");
            root.SetActive(true);
            BUIButton button = root.AddComponent<BUIButton>();
            PrivacyPolicyButtonEffect effect = root.AddComponent<PrivacyPolicyButtonEffect>();
            // A loaded settings configuration gives the button the privacy policy address.
            Set(effect, "m_Configuration", LoadedSettingsConfiguration());
            Set(effect, "m_UrlType", SettingsConfiguration.eUrlType.PRIVACY_POLICY);

            // Offline, the button opens the no-internet dialog instead of the age gate.
            SetInternetReachable(false);
            Click(button);
            Assert.True(StandInEngine.RunUntil(() => dialog.IsOpen, 120));
            Assert.Equal("No internet", dialog.Title.Value);
            Assert.Equal("Please connect to the internet and try again.", dialog.Message.Value);
            // Switching language relabels the open dialog at once; English is restored afterwards.
            LocalizationManager.Instance.ChangeLanguageTo(SystemLanguage.French);
            Assert.Equal("Pas d'Internet", dialog.Title.Value);
            Assert.Equal("OK", dialog.Confirm.Text.Value);
            LocalizationManager.Instance.ChangeLanguageTo(SystemLanguage.English);
            // OK closes the dialog before the online attempt.
            Click(dialog.Confirm);
            Assert.True(StandInEngine.RunUntil(() => dialog.View == null, 120));

            SetInternetReachable(true);
            Click(button);
            // Online, the click leads to the age gate; its title must be localized text, not the
            // raw key containing AGEGATE.
            Assert.True(StandInEngine.RunUntil(() => gate != null && FlowManager.Instance.CurrentView is AgeGateView, 120));
            Assert.False(string.IsNullOrEmpty(gate.Title.Value));
            Assert.DoesNotContain("AGEGATE", gate.Title.Value);
            // Passing the gate opens the policy address, which StandInEngine records as the last
            // opened URL.
            Press(gate, RightAnswer(gate));
            Assert.True(StandInEngine.RunUntil(() => StandInEngine.LastOpenedUrl == "https://www.example.com/privacy", 180));
            SetInternetReachable(false);
        }

        private sealed class Dialog
        {
            public DialogPromptView View;
            public BUIButton Confirm;
            public BUIButton Cancel;
            public BUIText Message;
            public BUIText Title;

            public bool IsOpen
            {
                // View is compared with Unity's equality, so a destroyed view counts as null and
                // the dialog as closed.
                get { return View != null && FlowManager.Instance.CurrentView == View; }
            }
        }

        // The dialog prompt's scene, built when the flow loads it, with the flow manager as the start creates it.
        private Dialog DialogScene()
        {
            // Filled in only when the flow loads DialogPrompt; until then every field is null.
            var dialog = new Dialog();
            StandInEngine.SceneBuilders["DialogPrompt"] = scene =>
            {
                GameObject root = new GameObject("DialogPrompt", typeof(RectTransform));
                root.SetActive(false);
                dialog.View = root.AddComponent<DialogPromptView>();
                dialog.Confirm = Add<BUIButton>(root, "Confirm");
                dialog.Cancel = Add<BUIButton>(root, "Cancel");
                dialog.Message = Add<BUIText>(root, "Message");
                dialog.Title = Add<BUIText>(root, "Title");
                // The confirm button's label is its own child text, wired into the button so the
                // dialog can set it.
                Set(dialog.Confirm, "m_Text", Add<BUIText>(dialog.Confirm.gameObject, "Text"));
                Set(dialog.View, "m_ConfirmButton", dialog.Confirm);
                Set(dialog.View, "m_CancelButton", dialog.Cancel);
                Set(dialog.View, "m_Message", dialog.Message);
                Set(dialog.View, "m_Title", dialog.Title);
                root.SetActive(true);
            };
            // Recorded before PrewarmInstance, which creates the manager when none exists.
            m_MadeFlowManager = FlowManager.IsInstanceNull;
            FlowManager.PrewarmInstance();
            return dialog;
        }

        // ---------------------------------------------------------------- albums

        [Fact]
        public void ParentsAlbumOpensUnderItsGameKeyWithItsTitleAndTheKidsAlbumWithTheirs()
        {
            CustomGalleryView album = null;
            StandInEngine.SceneBuilders["Gallery"] = scene =>
            {
                GameObject root = new GameObject("Gallery");
                root.SetActive(false);
                album = root.AddComponent<CustomGalleryView>();
                album.m_TitleText = Add<TextMesh>(root, "Title");
                root.SetActive(true);
            };
            m_MadeFlowManager = FlowManager.IsInstanceNull;
            FlowManager.PrewarmInstance();

            // The parents' album opens under PARENTS_GALLERY_KEY, not in kids mode, with its own
            // title.
            FlowManager.Instance.TriggerAction("GO_TO_PARENTS_GALLERY");
            Assert.True(StandInEngine.RunUntil(() => album != null && FlowManager.Instance.CurrentView == album, 120));
            Assert.Equal(GameConstants.PARENTS_GALLERY_KEY, album.Key);
            Assert.False(album.KidsMode);
            Assert.Equal("Parents' Album", album.m_TitleText.text);

            // The same scene loads again for the kids' album; the builder reassigns album, so the
            // wait checks the new view's key.
            FlowManager.Instance.TriggerAction("GO_TO_GALLERY");
            Assert.True(StandInEngine.RunUntil(() => album != null && album.Key == "GALLERY" && FlowManager.Instance.CurrentView == album, 120));
            Assert.Equal("My Album", album.m_TitleText.text);

            // A photo opened full size, watermarked, then left: the photo handed to the view goes with it.
            GalleryFullView full = null;
            StandInEngine.SceneBuilders["GalleryFullView"] = scene =>
            {
                GameObject root = new GameObject("GalleryFullView");
                root.SetActive(false);
                full = root.AddComponent<GalleryFullView>();
                full.m_RenderTextureCam = Add<Camera>(root, "RenderTextureCamera");
                full.m_PhotoRenderer = Add<MeshRenderer>(root, "Photo");
                full.m_UIContainer = Add<Transform>(root, "UI").gameObject;
                full.m_WatermarkContainer = Add<Transform>(root, "Watermark").gameObject;
                root.SetActive(true);
            };
            // Registers a GUI camera only when none exists, so the full view has one to use.
            if (CameraManager.Instance.GUICamera == null)
            {
                CameraManager.Instance.RegisterCamera("GUICamera", new GameObject("GUICamera").AddComponent<Camera>(), false);
            }
            Texture2D photo = new Texture2D(64, 48);
            // The photo and item index are handed to the full view; the test expects the texture
            // destroyed once the view is left.
            FlowManager.Instance.TriggerAction("GO_TO_GALLERY_FULL_VIEW", new Dictionary<string, object> { { "HIGH_RES_PHOTO_KEY", photo }, { "ITEM_INDEX_KEY", 0 } });
            Assert.True(StandInEngine.RunUntil(() => full != null && FlowManager.Instance.CurrentView == full, 120));
            StandInEngine.RunFrames(3);
            // The texture is still alive while the view shows it.
            Assert.True(photo != null);

            FlowManager.Instance.TriggerAction("GO_TO_GALLERY");
            Assert.True(StandInEngine.RunUntil(() => full == null, 120));
            // The destroyed texture compares equal to null under Unity's equality.
            Assert.True(photo == null);
            StandInEngine.SceneBuilders.Remove("GalleryFullView");
        }

        // ---------------------------------------------------------------- credits

        [Fact]
        public void CreditsSectionShowsTheSectionsOfTheCreditsDataAndScrollsThemWhileOpen()
        {
            CreditsConfiguration credits = ScriptableObject.CreateInstance<CreditsConfiguration>();
            // Loaded separately to compare with what the section shows.
            credits.Load();
            Assert.False(string.IsNullOrEmpty(credits.Content));

            GameObject root = Root("Credits");
            CreditsSection section = root.AddComponent<CreditsSection>();
            BUIExpandableLayoutElement expandable = Add<BUIExpandableLayoutElement>(root, "Expandable");
            BUIScrollRect scroller = Add<BUIScrollRect>(expandable.gameObject, "Scroller");
            BUITextContent content = Add<BUITextContent>(scroller.gameObject, "Content");
            ((RectTransform)scroller.transform).sizeDelta = new Vector2(300f, 300f);
            ((RectTransform)content.transform).sizeDelta = new Vector2(300f, 3000f);
            // The content is ten times the 300-unit height of the scroller, leaving room to
            // scroll.
            scroller.content = (RectTransform)content.transform;
            Set(section, "m_ExpandableSection", expandable);
            Set(section, "m_ContentDisplay", content);
            Set(section, "m_Scroller", scroller);
            root.SetActive(true);

            // Setting the configuration fills the content; 30 frames let it settle before the
            // closed position is read.
            section.Configuration = LoadedSettingsConfiguration();
            StandInEngine.RunFrames(30);
            float closed = content.transform.localPosition.y;
            expandable.Open();

            string shown = string.Join("\n", content.GetComponentsInChildren<BUIText>().Select(text => text.Value));
            // The shown lines, joined by newlines, equal the credits text.
            Assert.Equal(credits.Content, shown);
            Assert.Contains("Nail Salon", shown);
            StandInEngine.RunFrames(60);
            // While open the section scrolls the content, so 60 frames later its y has moved.
            Assert.NotEqual(closed, content.transform.localPosition.y);
        }

        [Fact]
        public void HowToPlaySectionListsTheQuestionsAndAnswersInTheChosenLanguage()
        {
            GameObject root = Root("HowToPlay");
            HowToPlaySection section = root.AddComponent<HowToPlaySection>();
            BUIExpandableLayoutElement expandable = Add<BUIExpandableLayoutElement>(root, "Expandable");
            BUITextContent content = Add<BUITextContent>(expandable.gameObject, "Content");
            Set(section, "m_ExpandableSection", expandable);
            Set(section, "m_ContentDisplay", content);
            root.SetActive(true);

            section.Configuration = LoadedSettingsConfiguration();
            expandable.Open();
            string shown = string.Join("\n", content.GetComponentsInChildren<BUIText>().Select(text => text.Value));
            // Each question is bold and followed by its answer.
            Assert.StartsWith("<b>How do I paint nails?</b>\nChoose a hand, tap a nail", shown);
            Assert.Contains("<b>Where are my pictures?</b>", shown);

            // Switching to French relabels the open section without reopening it.
            LocalizationManager.Instance.ChangeLanguageTo(SystemLanguage.French);
            shown = string.Join("\n", content.GetComponentsInChildren<BUIText>().Select(text => text.Value));
            Assert.StartsWith("<b>Comment peindre des ongles ?</b>", shown);
        }

        private static SettingsConfiguration LoadedSettingsConfiguration()
        {
            // A new settings configuration, created and loaded on each call.
            SettingsConfiguration config = ScriptableObject.CreateInstance<SettingsConfiguration>();
            config.Load();
            return config;
        }

        // ---------------------------------------------------------------- helpers

        // A scene's root object, inactive until its serialized fields are set; destroyed after the test.
        private GameObject Root(string name)
        {
            // RectTransform for layout components; inactive so added components don't wake before
            // their fields are set.
            GameObject root = new GameObject(name, typeof(RectTransform));
            root.SetActive(false);
            m_Roots.Add(root);
            return root;
        }

        private static T Add<T>(GameObject parent, string name) where T : Component
        {
            GameObject obj = new GameObject(name, typeof(RectTransform));
            // With worldPositionStays false the child keeps its local position under the parent
            // rather than its world one.
            obj.transform.SetParent(parent.transform, false);
            return obj.AddComponent<T>();
        }

        internal static void Click(BUIButton button)
        {
            // Only the left button is set; the rest of the pointer data keeps its defaults.
            button.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
        }

    }
}
