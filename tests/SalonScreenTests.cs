using System;
using System.Linq;
using GameEnums;
using TelraTia.UnityIAP;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace NailSalon.Tests
{
    // The salon's screens, each built as its scene holds it (SalonScenes, with the prefabs and art they
    // load handed to Resources as the project's assets hold them), opened by the flow's action that the game's
    // buttons trigger and driven by touches through TouchManager.
    public class SalonScreenTests : EngineTest, IDisposable
    {
        private readonly SalonScenes m_Salon = new SalonScenes();

        public SalonScreenTests()
        {
            StandInEngine.LoggedExceptions.Clear();
        }

        public void Dispose()
        {
            // The store a paid item's lock check made.
            if (!SingletonComponent<Store>.IsInstanceNull)
            {
                Object.DestroyImmediate(Store.Instance.gameObject);
            }
            m_Salon.Dispose();
            Assert.Empty(StandInEngine.LoggedExceptions);
        }

        #region Scenes and touches

        // What the hand screen leaves for the salon's screens: the controllers, the chosen hand with its nails,
        // the game's UI (background, the sticker asset manager).
        private static HandController LoadHand(eHandType handType)
        {
            PersistantObjectManager.Instance.LoadControllers();
            PersistantObjectManager.Instance.HandMode = handType;
            PersistantObjectManager.Instance.HandController.LoadHand(handType);
            PersistantObjectManager.Instance.LoadGameUI();
            return PersistantObjectManager.Instance.HandController;
        }

        // Opens the screen by the flow's action, in the scene beside the hand's as the next-step buttons open it, and
        // waits for its opening (the hand's zoom, the tray's first scroll).
        private static T Open<T>(string action) where T : View
        {
            Assert.True(FlowManager.Instance.TriggerAction(action, null, null, LoadSceneMode.Additive));
            Assert.True(StandInEngine.RunUntil(() => FlowManager.Instance.CurrentView is T, 120));
            StandInEngine.RunFrames(60);
            Assert.True(StandInEngine.RunUntil(() => TouchManager.Instance.IsHandlingTouches, 300));
            return (T)FlowManager.Instance.CurrentView;
        }

        // The tray item of the given id that shows in the tray.
        private static ItemContainer Item(DraggableScrollItemController tray, string id)
        {
            return tray.ItemContainers.ConvertAll(c => c.GetComponent<ItemContainer>()).Find(c => c.m_ItemId == id);
        }

        #endregion

        [Fact]
        public void AColourChosenInTheTrayAndStrokedOnTheNailCoversPartOfIt()
        {
            HandController hand = LoadHand(eHandType.MODEL);
            m_Salon.NailSteps();
            DraggableScrollItemController tray = Open<NailPolishView>("GO_TO_NAIL_POLISH_MODE").m_DraggableScrollController;

            GlitterCanvas canvas = (GlitterCanvas)hand.CurrentNailInstance.m_NailGlitterLayer.m_Canvas;
            Assert.True(canvas.m_Evaluation.CheckpointsHaveBeenGenerated);
            m_Salon.Tap(Item(tray, "Pink"));
            Assert.Equal("Pink", canvas.m_ColorID);

            // One stroke across the middle of the nail.
            Bounds nail = canvas.m_Renderer.bounds;
            m_Salon.Stroke(nail.center - new Vector3(nail.extents.x * 0.9f, 0f, 0f), nail.center + new Vector3(nail.extents.x * 0.9f, 0f, 0f), 6);

            float pink = canvas.m_Evaluation.GetPointValues()["Pink"];
            Assert.InRange(pink, 0.01f, 0.9f);
            Assert.Equal("Pink", canvas.m_Evaluation.GetHighestPointValue().Key);
            Assert.True(canvas.m_Evaluation.Percentage > 0f);
        }

        [Fact]
        public void AFreePlayersPatternAndTipChosenInTheTrayFollowTheSlider()
        {
            HandController hand = LoadHand(eHandType.MODEL);
            m_Salon.NailSteps();
            NailPatternView view = Open<NailPatternView>("GO_TO_NAIL_PATTERN_MODE");
            DraggableScrollItemController tray = view.m_DraggableScrollController;
            UISlider slider = view.m_Slider;
            NailPatternsLayer layer = hand.CurrentNailInstance.m_NailPatternLayer;
            Material pattern = layer.m_PatternRenderer.material;

            // Nothing bought (the billing stand-in unpaid): the free pack's dots, then the slider three quarters along:
            // the pattern tiles 3.75 times (from 9 down to 2).
            m_Salon.Tap(Item(tray, "PatternDots"));
            Assert.Equal("PatternDots", layer.m_PatternId);
            Assert.Equal(ePatternType.PATTERN, layer.m_PatternType);
            m_Salon.Stroke(slider.transform.position, slider.transform.position + new Vector3(100f, 0f, 0f), 1);
            Assert.Equal(0.75f, layer.SliderRatio, 3);
            Assert.Equal(3.75f, pattern.GetTextureScale("_MainTex").x, 3);

            // The free pack's classic tip: the slider now moves the tip (its offset from -1 up to 0).
            m_Salon.Tap(Item(tray, "TipClassic"));
            Assert.Equal(ePatternType.TIP, layer.m_PatternType);
            Assert.Equal(-0.25f, pattern.GetTextureOffset("_MainTex").y, 3);
            m_Salon.Stroke(slider.transform.position + new Vector3(100f, 0f, 0f), slider.transform.position - new Vector3(100f, 0f, 0f), 1);
            Assert.Equal(-0.75f, pattern.GetTextureOffset("_MainTex").y, 3);
            Assert.Equal(Vector2.one, pattern.GetTextureScale("_MainTex"));
        }

        [Fact]
        public void AFreePlayersCharacterAndStickerDraggedFromTheirTraysOntoTheNailStayOnIt()
        {
            HandController hand = LoadHand(eHandType.MODEL);
            Nail nail = hand.CurrentNailInstance;
            m_Salon.NailSteps();
            DraggableScrollItemController tray = Open<NailCharacterView>("GO_TO_NAIL_CHARACTER_MODE").m_DraggableScrollController;

            // Nothing bought (the billing stand-in unpaid): the free pack's puppy dragged onto the nail stays there; the
            // kitty, in a paid pack, dragged onto it is refused.
            m_Salon.Stroke(Item(tray, "CharacterPuppy").transform.position, nail.CenterPosition);
            m_Salon.Stroke(Item(tray, "CharacterKitty").transform.position, nail.CenterPosition);
            StandInEngine.Step();
            Assert.Equal("CharacterPuppy", nail.m_NailCharacterLayer.m_StickersOnNail.Single().transform.GetChild(0).name);

            // The sun dragged onto the nail stays there; the daisy dropped beside it does not.
            tray = Open<NailStickerView>("GO_TO_NAIL_STICKER_MODE").m_DraggableScrollController;
            m_Salon.Stroke(Item(tray, "Sun").transform.position, nail.CenterPosition);
            m_Salon.Stroke(Item(tray, "Daisy").transform.position, nail.CenterPosition + new Vector3(200f, 0f, 0f));
            StandInEngine.Step();
            GameObject sun = nail.m_NailStickersLayer.m_StickersOnNail.Single();
            Assert.Equal("Sun", sun.transform.GetChild(0).name);
            Assert.Equal(nail.CenterPosition.x, sun.transform.position.x, 0);
            Assert.Equal("CharacterPuppy", nail.m_NailCharacterLayer.m_StickersOnNail.Single().transform.GetChild(0).name);
            Assert.Same(nail.m_NailCharacterLayer.transform, nail.m_NailCharacterLayer.m_StickersOnNail[0].transform.parent);
        }

        [Fact]
        public void NailsMovedAndWidenedOnThePlaceNailsScreenAreSavedPerFinger()
        {
            HandController hand = LoadHand(eHandType.PHOTO);
            UIButton next = null, done = null;
            UISlider width = null;
            m_Salon.Scene<PlaceNailsView>("PlaceNails", screen =>
            {
                screen.m_InactivityTimerData = new InactivityView.InactivityTimerData[0];
                screen.m_BackButton = SalonScenes.Button<UIButton>(screen, "Back", -350f, 250f);
                screen.m_ResetButton = SalonScenes.Button<UIButton>(screen, "Reset", -350f, 180f);
                screen.m_NextNailButton = next = SalonScenes.Button<UIButton>(screen, "NextNail", 350f, -250f);
                screen.m_NextSceneButton = done = SalonScenes.Button<UIButton>(screen, "NextScene", 350f, -180f);
                screen.m_NailButtons = new UIButton[5];
                for (int i = 0; i < 5; ++i)
                {
                    screen.m_NailButtons[i] = SalonScenes.Button<UIButton>(screen, "Nail" + i, -350f + 60f * i, -180f);
                }
                screen.m_NailWidthSlider = width = SalonScenes.Slider(screen, 0f, -250f);
                width.m_MinValue = 0.5f;
                width.m_MaxValue = 1.5f;
            });
            Open<PlaceNailsView>("GO_TO_PLACE_NAILS");

            // The first nail (the pinky of the left hand): drag it up and to the right, widen it to 1.25 on the slider.
            Nail first = hand.CurrentNailInstance;
            Assert.Equal(eFingerType.PINKY, first.m_NailType);
            Vector3 start = first.transform.parent.position;
            m_Salon.Stroke(start, start + new Vector3(12f, 30f, 0f));
            m_Salon.Stroke(width.transform.position, width.transform.position + new Vector3(100f, 0f, 0f), 1);
            Assert.NotEqual(start, first.transform.parent.position);
            Assert.Equal(1.25f, first.transform.parent.localScale.x, 3);

            // Next through the other four nails back to the whole hand, then on to the payoff.
            for (int i = 0; i < 5; ++i)
            {
                m_Salon.Tap(next);
                StandInEngine.RunFrames(5);
            }
            Assert.True(done.gameObject.activeSelf);
            m_Salon.Tap(done);
            Assert.True(StandInEngine.RunUntil(() => FlowManager.Instance.IsViewOnTheStack("HAND_PAYOFF"), 120));

            // Each finger's place is saved; the pinky's holds the move and the width.
            first.ResetTransform();
            first.Load();
            Assert.NotEqual(0f, first.transform.parent.localPosition.y);
            Assert.Equal(1.25f, first.transform.parent.localScale.x, 3);
            foreach (eFingerType finger in Enum.GetValues(typeof(eFingerType)))
            {
                Assert.True(SaveManager.Instance.ContainsKey(Nail.SAVE_NAME + finger));
            }
            Nail index = hand.NailInstance[eFingerType.INDEX];
            index.Load();
            Assert.Equal(Vector3.one, index.transform.parent.localScale);
        }
    }
}
