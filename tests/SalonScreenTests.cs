using System;
using System.Collections.Generic;
using System.Linq;
using GameEnums;
using TelraTia.PackDefinitionModule;
using TelraTia.StoreFront;
using TelraTia.UnityIAP;
using UnityEngine.Purchasing;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace NailSalon.Tests
{
    // The salon's screens (jobs 8-11), each built as its scene holds it, opened by the flow's action that the
    // game's buttons trigger and driven by touches through TouchManager. The prefabs and art they load (cameras,
    // background, hands, nail, nail masks, stickers) are handed to Resources as the project's assets hold them.
    public class SalonScreenTests : EngineTest, IDisposable
    {
        private readonly GameObject m_Assets = new GameObject("Assets");
        private readonly List<GameObject> m_Scenes = new List<GameObject>();
        private Camera m_Camera;

        public SalonScreenTests()
        {
            StandInEngine.LoggedExceptions.Clear();
            ConfigurationManager.Instance.Initialize();
            // Assets belong to no scene.
            m_Assets.SetActive(false);
            Object.DontDestroyOnLoad(m_Assets);
            foreach (string name in new[] { "MainCamera", "GUICamera" })
            {
                GameObject camera = Child(m_Assets, name, new Vector3(0f, 0f, -10f));
                camera.AddComponent<Camera>().orthographic = true;
                camera.AddComponent<CameraSetup>().m_AddToTouchManager = true;
                if (name == "MainCamera")
                {
                    camera.tag = "MainCamera";
                }
                StandInEngine.AddAsset("Prefabs/Cameras/" + name, camera);
            }
            GameObject background = Child(m_Assets, "Background", Vector3.zero);
            background.AddComponent<MeshRenderer>();
            StandInEngine.AddAsset("Prefabs/CommonUI/Background", background);
            StandInEngine.AddAsset(HandController.NAIL_PREFAB_PATH, MakeNail());
            StandInEngine.AddAsset(HandController.HAND_PREFAB_PATH + "ModelHand", MakeHand<BaseHand>().gameObject);
            StandInEngine.AddAsset(HandController.HAND_PREFAB_PATH + "PhotoHand", MakeHand<PictureHand>().gameObject);
            // The nail masks: opaque where the nail is.
            Texture2D mask = new Texture2D(8, 8);
            mask.SetPixels(Enumerable.Repeat(Color.white, 64).ToArray());
            mask.Apply();
            foreach (string shape in new[] { "Nail01", "Nail02", "Nail03" })
            {
                StandInEngine.AddAsset(HandData.MASK_TEXTURE_PATH + shape, mask);
            }

            CameraManager.Init();
            m_Camera = CameraManager.Instance.MainCamera;
            FlowManager.PrewarmInstance();
        }

        public void Dispose()
        {
            StandInBilling.Reset();
            if (!SingletonComponent<Store>.IsInstanceNull)
            {
                foreach (TelraTia.UnityIAP.Products.StoreProduct product in Store.Instance.Products)
                {
                    product.PurchaseCount = 0;
                }
                Object.DestroyImmediate(Store.Instance.gameObject);
            }
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                Object.DestroyImmediate(root);
            }
            m_Scenes.ForEach(Object.DestroyImmediate);
            StandInEngine.SceneBuilders.Clear();
            if (!PersistantObjectManager.IsInstanceNull)
            {
                Object.DestroyImmediate(PersistantObjectManager.Instance.gameObject);
            }
            Object.DestroyImmediate(CameraManager.Instance.GUICamera.gameObject);
            Object.DestroyImmediate(m_Camera.gameObject);
            Object.DestroyImmediate(CameraManager.Instance.gameObject);
            Object.DestroyImmediate(m_Assets);
            StandInEngine.RefreshResources();
            Assert.Empty(StandInEngine.LoggedExceptions);
        }

        private static GameObject Child(GameObject parent, string name, Vector3 localPosition)
        {
            GameObject child = new GameObject(name);
            child.transform.parent = parent.transform;
            child.transform.localPosition = localPosition;
            return child;
        }

        private static T Add<T>(GameObject parent, string name, Vector3 localPosition = default(Vector3)) where T : Component
        {
            return Child(parent, name, localPosition).AddComponent<T>();
        }

        #region The project's prefabs

        // The nail prefab: the shape colliders, the polish canvas scored by its evaluation, the glitter mask,
        // the pattern, character and sticker layers.
        private GameObject MakeNail()
        {
            GameObject nailObject = Child(m_Assets, "Nail", Vector3.zero);
            Nail nail = nailObject.AddComponent<Nail>();

            nail.m_NailShapesLayer = Add<NailShapesLayer>(nailObject, "Shapes");
            nail.m_NailShapesLayer.m_CollidersContainer = Child(nail.m_NailShapesLayer.gameObject, "Colliders", Vector3.zero);
            foreach (string shape in new[] { "Nail01", "Nail02", "Nail03" })
            {
                PolygonCollider2D collider = Add<PolygonCollider2D>(nail.m_NailShapesLayer.m_CollidersContainer, shape + "_Collider");
                collider.points = new[] { new Vector2(-30f, -50f), new Vector2(-30f, 50f), new Vector2(30f, 50f), new Vector2(30f, -50f) };
            }

            nail.m_NailGlitterLayer = Add<NailsGlitterLayer>(nailObject, "Glitter");
            GameObject canvasObject = Child(nail.m_NailGlitterLayer.gameObject, "Canvas", new Vector3(0f, 0f, -0.1f));
            canvasObject.transform.localScale = new Vector3(60f, 100f, 1f);
            GlitterCanvas canvas = canvasObject.AddComponent<GlitterCanvas>();
            canvas.m_Renderer = Quad(canvasObject);
            canvasObject.AddComponent<BoxCollider>();
            canvas.m_Evaluation = canvasObject.AddComponent<NorleRiaCanvasEvaluation>();
            canvas.m_Evaluation.m_Canvas = canvas;
            nail.m_NailGlitterLayer.m_Canvas = canvas;
            GameObject maskObject = Child(nail.m_NailGlitterLayer.gameObject, "GlitterMask", Vector3.zero);
            maskObject.transform.localScale = new Vector3(60f, 100f, 1f);
            nail.m_NailGlitterLayer.m_GlitterMaskCanvas = maskObject.AddComponent<TelraTia.Drawing.TouchableCanvas>();
            nail.m_NailGlitterLayer.m_GlitterMaskCanvas.m_Renderer = Quad(maskObject);

            nail.m_NailPatternLayer = Add<NailPatternsLayer>(nailObject, "Pattern");
            nail.m_NailPatternLayer.m_PatternRenderer = Quad(nail.m_NailPatternLayer.gameObject);
            nail.m_NailCharacterLayer = Add<NailStickersLayer>(nailObject, "Characters");
            nail.m_NailStickersLayer = Add<NailStickersLayer>(nailObject, "Stickers");
            foreach (NailStickersLayer layer in new[] { nail.m_NailCharacterLayer, nail.m_NailStickersLayer })
            {
                Set(layer, "m_WorldSpaceMaskAnchor", Child(layer.gameObject, "MaskAnchor", Vector3.zero).transform);
            }
            nail.m_NailCompletionParticleSystem = Add<ParticleSystem>(nailObject, "Sparkles");
            nail.m_StickerOnTapPosition = Child(nailObject, "StickerOnTap", Vector3.zero).transform;
            return nailObject;
        }

        private static MeshRenderer Quad(GameObject gameObject)
        {
            Mesh quad = new Mesh();
            quad.bounds = new Bounds(Vector3.zero, Vector3.one);
            gameObject.AddComponent<MeshFilter>().sharedMesh = quad;
            MeshRenderer renderer = gameObject.AddComponent<MeshRenderer>();
            renderer.material = new Material(Shader.Find("TelraTia/Colouring"));
            return renderer;
        }

        // A hand prefab: five nail anchors across the fingers, each with the container the nail is placed in
        // and moved by, and the close-up fingers.
        private T MakeHand<T>() where T : BaseHand
        {
            GameObject handObject = Child(m_Assets, typeof(T).Name, Vector3.zero);
            T hand = handObject.AddComponent<T>();
            hand.m_NailAnchors = new GameObject[5];
            hand.m_HDFingers = new GameObject[5];
            for (int i = 0; i < 5; ++i)
            {
                hand.m_NailAnchors[i] = Child(handObject, "Anchor" + i, new Vector3(-240f + 120f * i, 150f, 0f));
                GameObject container = Child(hand.m_NailAnchors[i], HandController.NAIL_ANCHOR_CONTAINER, Vector3.zero);
                container.AddComponent<BoxCollider>().size = new Vector3(60f, 100f, 1f);
                // Moved only on the place-nails screen, which enables the nail it shows.
                container.AddComponent<TransformableController>().m_IsEnabled = false;
                hand.m_HDFingers[i] = Child(handObject, "Finger" + i, Vector3.zero);
                hand.m_HDFingers[i].AddComponent<MeshRenderer>();
                hand.m_HDFingers[i].SetActive(false);
            }
            PictureHand pictureHand = hand as PictureHand;
            if (pictureHand != null)
            {
                pictureHand.m_ToFlipContainer = Child(handObject, "ToFlip", Vector3.zero);
                pictureHand.m_Outline = Child(pictureHand.m_ToFlipContainer, "Outline", Vector3.zero);
                pictureHand.m_PictureContainer = Child(handObject, "Picture", Vector3.zero);
                pictureHand.m_UserHand = Add<MeshRenderer>(pictureHand.m_PictureContainer, "UserHand");
            }
            return hand;
        }

        #endregion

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

        // Builds the screen when the flow loads its scene, then opens it by the flow's action.
        private T Open<T>(string scene, string action, Func<GameObject, T> build) where T : View
        {
            T view = null;
            StandInEngine.SceneBuilders[scene] = loaded =>
            {
                GameObject root = new GameObject(scene);
                root.SetActive(false);
                view = build(root);
                root.SetActive(true);
                m_Scenes.Add(root);
            };
            Assert.True(FlowManager.Instance.TriggerAction(action, null, null, LoadSceneMode.Additive));
            Assert.True(StandInEngine.RunUntil(() => view != null && FlowManager.Instance.CurrentView == view, 120));
            StandInEngine.RunFrames(60);
            return view;
        }

        private static T Button<T>(View view, GameObject root, string name, Vector3 position) where T : UIButton
        {
            T button = Add<T>(root, name, position);
            button.gameObject.AddComponent<BoxCollider>().size = new Vector3(60f, 60f, 1f);
            view.m_SubjectsList.Add(button);
            return button;
        }

        // A slider 400 wide, its knob from one end to the other.
        private static UISlider Slider(View view, GameObject root, Vector3 position)
        {
            UISlider slider = Add<UISlider>(root, "Slider", position);
            slider.GetComponent<BoxCollider>().size = new Vector3(400f, 40f, 1f);
            slider.m_MinBound = Child(slider.gameObject, "Min", new Vector3(-200f, 0f, 0f)).transform;
            slider.m_MaxBound = Child(slider.gameObject, "Max", new Vector3(200f, 0f, 0f)).transform;
            slider.m_Slider = Child(slider.gameObject, "Knob", Vector3.zero).transform;
            view.m_SubjectsList.Add(slider);
            return slider;
        }

        private static readonly string[] s_Colours = { "Red", "Pink", "LightPink", "RoyalBlue", "Green", "Yellow", "Purple", "Black" };

        // The tray item of the given id that shows in the tray.
        private static ItemContainer Item(DraggableScrollItemController tray, string id)
        {
            return tray.ItemContainers.ConvertAll(c => c.GetComponent<ItemContainer>()).Find(c => c.m_ItemId == id);
        }

        private void Touch(TouchPhase phase, Vector3 world)
        {
            StandInEngine.FeedTouch(0, phase, m_Camera.WorldToScreenPoint(world));
            StandInEngine.Step();
        }

        private void Tap(Component target)
        {
            Touch(TouchPhase.Began, target.transform.position);
            Touch(TouchPhase.Ended, target.transform.position);
        }

        private void Drag(Vector3 from, Vector3 to, int steps = 4)
        {
            Touch(TouchPhase.Began, from);
            for (int i = 1; i <= steps; ++i)
            {
                Touch(TouchPhase.Moved, Vector3.Lerp(from, to, i / (float)steps));
            }
            Touch(TouchPhase.Ended, to);
        }

        #endregion

        [Fact]
        public void AColourChosenInTheTrayAndStrokedOnTheNailCoversPartOfIt()
        {
            HandController hand = LoadHand(eHandType.MODEL);
            DraggableScrollItemController tray = null;
            Open("NailPolish", "GO_TO_NAIL_POLISH_MODE", root =>
            {
                NailPolishView screen = root.AddComponent<NailPolishView>();
                screen.m_InactivityTimerData = new InactivityView.InactivityTimerData[0];
                screen.m_DraggableScrollController = tray = MakeTray<DraggableScrollItemController, ColorScrollDataItem>(root, new Vector3(0f, 200f, 0f), s_Colours);
                Array.ForEach(root.GetComponentsInChildren<ColorScrollDataItem>(true), item => item.m_SpritesToTint = new AlriLix[0]);
                Add<SubjectItemManager>(root, "Items");
                screen.m_ColorBrushVisual = Child(root, "ColourBrush", Vector3.zero).transform;
                screen.m_EraserBrushVisual = Child(root, "EraserBrush", Vector3.zero).transform;
                screen.m_EraserButton = Button<UIButton>(screen, root, "Eraser", new Vector3(-350f, 250f, 0f));
                BrushSizeButton brush = Button<BrushSizeButton>(screen, root, "Brush", new Vector3(-350f, 180f, 0f));
                brush.m_ColorBrushTexture = new Texture2D(64, 64);
                brush.m_GlitterBrushTexture = new Texture2D(64, 64);
                screen.m_InitialBrushSizeButton = brush;
                screen.m_SelectableButtons = new UIButton[] { screen.m_EraserButton, brush };
                Array.ForEach(screen.m_SelectableButtons, button => button.gameObject.AddComponent<AlriLix>());
                return screen;
            });
            Assert.True(StandInEngine.RunUntil(() => TouchManager.Instance.IsHandlingTouches, 300));

            GlitterCanvas canvas = (GlitterCanvas)hand.CurrentNailInstance.m_NailGlitterLayer.m_Canvas;
            Assert.True(canvas.m_Evaluation.CheckpointsHaveBeenGenerated);
            Tap(Item(tray, "Green"));
            Assert.Equal("Green", canvas.m_ColorID);

            // One stroke across the middle of the nail.
            Bounds nail = canvas.m_Renderer.bounds;
            Drag(nail.center - new Vector3(nail.extents.x * 0.9f, 0f, 0f), nail.center + new Vector3(nail.extents.x * 0.9f, 0f, 0f), 6);

            float green = canvas.m_Evaluation.GetPointValues()["Green"];
            Assert.InRange(green, 0.01f, 0.9f);
            Assert.Equal("Green", canvas.m_Evaluation.GetHighestPointValue().Key);
            Assert.True(canvas.m_Evaluation.Percentage > 0f);
        }

        // The parent buys every pack (the billing stand-in switched to paid, as only tests may).
        private static void BuyEverything()
        {
            StandInBilling.Reset();
            RenmeRio.Instance.InternetIsReachableCallback("true");
            Assert.True(StandInEngine.RunUntil(() => Store.Instance.IsInitialized, 10));
            StandInBilling.PaymentsAccepted = true;
            StoreFrontUnityIAPUtility.Instance.Purchase("UnlockAll");
            Assert.True(StandInEngine.RunUntil(() => LockableItem.IsPackUnlocked("CutiePack"), 10));
        }

        [Fact]
        public void APatternAndATipChosenInTheTrayFollowTheSlider()
        {
            BuyEverything();
            HandController hand = LoadHand(eHandType.MODEL);
            DraggableScrollItemController tray = null;
            UISlider slider = null;
            Open("NailPattern", "GO_TO_NAIL_PATTERN_MODE", root =>
            {
                NailPatternView screen = root.AddComponent<NailPatternView>();
                screen.m_InactivityTimerData = new InactivityView.InactivityTimerData[0];
                screen.m_DraggableScrollController = tray = MakeTray<DraggableScrollItemController, PatternScrollDataItem>(root, new Vector3(0f, 200f, 0f), NailPatternView.EMPTY_NAIL_ID, "PatternHearts", "TipClassic");
                screen.m_PaletteScrollController = MakeTray<CircularScrollItemController, ColorScrollDataItem>(root, new Vector3(330f, 0f, 0f), s_Colours);
                screen.m_PaletteScrollController.m_PivotPoint = Child(screen.m_PaletteScrollController.gameObject, "Pivot", new Vector3(0f, -150f, 0f)).transform;
                screen.m_SubjectsList.Add(screen.m_PaletteScrollController);
                Array.ForEach(root.GetComponentsInChildren<ColorScrollDataItem>(true), item => item.m_SpritesToTint = new AlriLix[0]);
                Array.ForEach(root.GetComponentsInChildren<PatternScrollDataItem>(true), item => item.m_SpritesToTint = new AlriLix[0]);
                root.GetComponentsInChildren<PatternScrollDataItem>(true)[2].m_PatternType = PatternScrollDataItem.ePatternType.TIP;
                Add<SubjectItemManager>(root, "Items");
                screen.m_Slider = slider = Slider(screen, root, new Vector3(0f, 100f, 0f));
                return screen;
            });
            Assert.True(StandInEngine.RunUntil(() => TouchManager.Instance.IsHandlingTouches, 300));
            NailPatternsLayer layer = hand.CurrentNailInstance.m_NailPatternLayer;
            Material pattern = layer.m_PatternRenderer.material;

            // The hearts, then the slider three quarters along: the pattern tiles 3.75 times (from 9 down to 2).
            Tap(Item(tray, "PatternHearts"));
            Assert.Equal("PatternHearts", layer.m_PatternId);
            Assert.Equal(ePatternType.PATTERN, layer.m_PatternType);
            Drag(slider.transform.position, slider.transform.position + new Vector3(100f, 0f, 0f), 1);
            Assert.Equal(0.75f, layer.SliderRatio, 3);
            Assert.Equal(3.75f, pattern.GetTextureScale("_MainTex").x, 3);

            // The classic tip: the slider now moves the tip (its offset from -1 up to 0).
            Tap(Item(tray, "TipClassic"));
            Assert.Equal(ePatternType.TIP, layer.m_PatternType);
            Assert.Equal(-0.25f, pattern.GetTextureOffset("_MainTex").y, 3);
            Drag(slider.transform.position + new Vector3(100f, 0f, 0f), slider.transform.position - new Vector3(100f, 0f, 0f), 1);
            Assert.Equal(-0.75f, pattern.GetTextureOffset("_MainTex").y, 3);
            Assert.Equal(Vector2.one, pattern.GetTextureScale("_MainTex"));
        }

        // A sticker or character screen: its tray (items with their outline), its item manager, the sticker game
        // holding the stage the stickers go on; the prefab of each item in its folder.
        private T StickerScreen<T>(GameObject root, eNailViewActivity activity, string folder, out DraggableScrollItemController tray, params string[] ids) where T : NailView
        {
            T screen = root.AddComponent<T>();
            screen.m_InactivityTimerData = new InactivityView.InactivityTimerData[0];
            screen.m_DraggableScrollController = tray = MakeTray<DraggableScrollItemController, DraggableScrollDataItem>(root, new Vector3(0f, 200f, 0f), ids);
            foreach (DraggableScrollDataItem item in root.GetComponentsInChildren<DraggableScrollDataItem>(true))
            {
                Outline(item.m_ToBeDisplayed);
            }
            screen.m_WheelPulseHint = Add<PulseObject>(root, "TrayHint");
            CustomStickerItemManager items = Add<CustomStickerItemManager>(root, "Items");
            items.m_ActivityType = activity;
            Set(screen, "m_StickerItemManager", items);
            GameObject game = Add<StickerGameManager>(root, "StickerGame").gameObject;
            Add<CustomStickerOnStageManager>(game, "Stage");
            Set(screen, "m_StickerGameManager", game);
            foreach (string id in ids)
            {
                GameObject prefab = Child(m_Assets, id, Vector3.zero);
                prefab.AddComponent<MeshRenderer>();
                Outline(prefab);
                StandInEngine.AddAsset("Prefabs/GameScene/NailView/" + folder + "/" + id, prefab);
            }
            return screen;
        }

        private static void Outline(GameObject item)
        {
            item.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-20f, -20f), new Vector2(-20f, 20f), new Vector2(20f, 20f), new Vector2(20f, -20f) };
        }

        [Fact]
        public void ACharacterAndAStickerDraggedFromTheirTraysOntoTheNailStayOnIt()
        {
            BuyEverything();
            HandController hand = LoadHand(eHandType.MODEL);
            Nail nail = hand.CurrentNailInstance;
            DraggableScrollItemController tray = null;
            Open("NailCharacter", "GO_TO_NAIL_CHARACTER_MODE", root => StickerScreen<NailCharacterView>(root, eNailViewActivity.CHARACTER, "Characters", out tray, "CharacterKitty", "CharacterPuppy"));
            Assert.True(StandInEngine.RunUntil(() => TouchManager.Instance.IsHandlingTouches, 300));

            // The kitty dragged onto the nail stays there; the puppy dropped beside it does not.
            Drag(Item(tray, "CharacterKitty").transform.position, nail.CenterPosition);
            Drag(Item(tray, "CharacterPuppy").transform.position, nail.CenterPosition + new Vector3(200f, 0f, 0f));
            StandInEngine.Step();
            Assert.Equal("CharacterKitty", nail.m_NailCharacterLayer.m_StickersOnNail.Single().transform.GetChild(0).name);

            Open("NailSticker", "GO_TO_NAIL_STICKER_MODE", root => StickerScreen<NailStickerView>(root, eNailViewActivity.STICKERS, "Stickers", out tray, "Sun", "YellowStar", "HexaGem"));
            Assert.True(StandInEngine.RunUntil(() => TouchManager.Instance.IsHandlingTouches, 300));
            Drag(Item(tray, "YellowStar").transform.position, nail.CenterPosition);
            StandInEngine.Step();
            GameObject star = nail.m_NailStickersLayer.m_StickersOnNail.Single();
            Assert.Equal("YellowStar", star.transform.GetChild(0).name);
            Assert.Equal(nail.CenterPosition.x, star.transform.position.x, 0);
            Assert.Equal("CharacterKitty", nail.m_NailCharacterLayer.m_StickersOnNail.Single().transform.GetChild(0).name);
            Assert.Same(nail.m_NailCharacterLayer.transform, nail.m_NailCharacterLayer.m_StickersOnNail[0].transform.parent);
        }

        [Fact]
        public void NailsMovedAndWidenedOnThePlaceNailsScreenAreSavedPerFinger()
        {
            HandController hand = LoadHand(eHandType.PHOTO);
            UIButton next = null, done = null;
            UISlider width = null;
            Open("PlaceNails", "GO_TO_PLACE_NAILS", root =>
            {
                PlaceNailsView screen = root.AddComponent<PlaceNailsView>();
                screen.m_InactivityTimerData = new InactivityView.InactivityTimerData[0];
                screen.m_BackButton = Button<UIButton>(screen, root, "Back", new Vector3(-350f, 250f, 0f));
                screen.m_ResetButton = Button<UIButton>(screen, root, "Reset", new Vector3(-350f, 180f, 0f));
                screen.m_NextNailButton = next = Button<UIButton>(screen, root, "NextNail", new Vector3(350f, -250f, 0f));
                screen.m_NextSceneButton = done = Button<UIButton>(screen, root, "NextScene", new Vector3(350f, -180f, 0f));
                screen.m_NailButtons = new UIButton[5];
                for (int i = 0; i < 5; ++i)
                {
                    screen.m_NailButtons[i] = Button<UIButton>(screen, root, "Nail" + i, new Vector3(-350f + 60f * i, -180f, 0f));
                }
                screen.m_NailWidthSlider = width = Slider(screen, root, new Vector3(0f, -250f, 0f));
                width.m_MinValue = 0.5f;
                width.m_MaxValue = 1.5f;
                return screen;
            });

            // The first nail (the pinky of the left hand): drag it up and to the right, widen it to 1.25 on the slider.
            Nail first = hand.CurrentNailInstance;
            Assert.Equal(eFingerType.PINKY, first.m_NailType);
            Vector3 start = first.transform.parent.position;
            Drag(start, start + new Vector3(12f, 30f, 0f));
            Drag(width.transform.position, width.transform.position + new Vector3(100f, 0f, 0f), 1);
            Assert.NotEqual(start, first.transform.parent.position);
            Assert.Equal(1.25f, first.transform.parent.localScale.x, 3);

            // Next through the other four nails back to the whole hand, then on to the payoff.
            for (int i = 0; i < 5; ++i)
            {
                Tap(next);
                StandInEngine.RunFrames(5);
            }
            Assert.True(done.gameObject.activeSelf);
            Tap(done);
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
