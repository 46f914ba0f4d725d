/*
 * Builds the smallest object graphs the salon code reads, in place of the project's assets.
 * Prefabs are GameObjects under a hidden root registered with StandInEngine as Resources assets;
 * scenes are builder callbacks keyed by name that the engine runs when the flow loads that scene.
 * Touches are screen points projected through the main camera and fed one frame at a time. The
 * constructor sets up the cameras, background, both hands and the nail prefab, tests register the
 * scenes they need before triggering the flow, and Dispose removes builders, scenes, singletons,
 * cameras and assets in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameEnums;
using TelraTia.AgeGates;
using TelraTia.Drawing;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace NailSalon.Tests
{
    // The salon's prefabs and scenes as the project holds them (only the fields the code reads): the prefabs go to
    // Resources as assets (StandInEngine.AddAsset), the scenes are built when the flow loads them, and touches go
    // through TouchManager from the main camera.
    internal sealed class SalonScenes : IDisposable
    {
        /// <summary>
        /// The main camera taken from CameraManager; every touch position is projected through it.
        /// </summary>
        public readonly Camera Camera;
        /// <summary>
        /// Inactive root holding every prefab and template made here.
        /// </summary>
        private readonly GameObject m_Assets;
        /// <summary>
        /// Names of the registered scenes, for Dispose to remove.
        /// </summary>
        private readonly List<string> m_Scenes = new List<string>();

        public SalonScenes()
        {
            ConfigurationManager.Instance.Initialize();
            m_Assets = new GameObject("Assets");
            // The root is inactive so prefabs kept under it never run; each keeps its own
            // activeSelf, so copies instantiated outside it come out active.
            m_Assets.SetActive(false);
            // Assets are no scene's objects: the flow's scene loads leave them.
            Object.DontDestroyOnLoad(m_Assets);
            foreach (string name in new[] { "MainCamera", "GUICamera" })
            {
                GameObject camera = Prefab("Prefabs/Cameras/" + name);
                // Only the main camera carries the MainCamera tag; the GUI camera is untagged.
                camera.tag = name == "MainCamera" ? name : "Untagged";
                // Both cameras look orthographically from z -100 at the z 0 plane where buttons
                // and nails are placed.
                camera.transform.localPosition = new Vector3(0f, 0f, -100f);
                camera.AddComponent<Camera>().orthographic = true;
            }
            CameraManager.Init();
            // After CameraManager.Init the main camera is read from the manager, not from the
            // prefab above, and registered with TouchManager.
            Camera = CameraManager.Instance.MainCamera;
            TouchManager.Instance.AddCamera(Camera);
            GameObject background = Prefab("Prefabs/CommonUI/Background");
            background.AddComponent<MeshRenderer>();
            // The model hand and the photo hand each get five anchors; the photo hand also gets
            // its flip container, outline, picture container and user-hand renderer.
            Hand<BaseHand>("Prefabs/GameScene/HandView/ModelHand");
            PictureHand photoHand = Hand<PictureHand>("Prefabs/GameScene/HandView/PhotoHand");
            photoHand.m_ToFlipContainer = Add<Transform>(photoHand.gameObject, "ToFlip").gameObject;
            photoHand.m_Outline = Add<Transform>(photoHand.m_ToFlipContainer, "Outline").gameObject;
            photoHand.m_PictureContainer = Add<Transform>(photoHand.gameObject, "Picture").gameObject;
            photoHand.m_UserHand = Add<MeshRenderer>(photoHand.m_PictureContainer, "UserHand");
            // The nail prefab, with one mask texture per shape.
            Nail();
        }

        public void Dispose()
        {
            // The scenes the flow loaded go, as the next test's flow loads its own.
            foreach (string scene in m_Scenes)
            {
                // Removing the builder means a later test that registers the same scene name gets
                // its own builder.
                StandInEngine.SceneBuilders.Remove(scene);
                if (SceneManager.GetSceneByName(scene).isLoaded)
                {
                    // Unloading is asynchronous; the single Step after the loop lets the engine
                    // process the unloads before the objects below are destroyed.
                    SceneManager.UnloadSceneAsync(scene);
                }
            }
            StandInEngine.Step();
            // The persistent and flow singletons are destroyed only when one exists, so the next
            // test's flow starts from new ones.
            if (!PersistantObjectManager.IsInstanceNull)
            {
                Object.DestroyImmediate(PersistantObjectManager.Instance.gameObject);
            }
            if (!FlowManager.IsInstanceNull)
            {
                Object.DestroyImmediate(FlowManager.Instance.gameObject);
            }
            // The camera leaves TouchManager before its object is destroyed; the GUI camera, the
            // main camera and CameraManager go in turn, then the asset root with every prefab and
            // template under it.
            TouchManager.Instance.RemoveCamera(Camera);
            Object.DestroyImmediate(CameraManager.Instance.GUICamera.gameObject);
            Object.DestroyImmediate(Camera.gameObject);
            Object.DestroyImmediate(CameraManager.Instance.gameObject);
            Object.DestroyImmediate(m_Assets);
            StandInEngine.RefreshResources();
            // The current challenge set by a test's flow is cleared.
            ChallengeManager.Instance.ResetCurrentChallenge();
        }

        // The flow loads this scene with the view that build makes.
        public void Scene<T>(string scene, Action<T> build) where T : View
        {
            // The name is recorded for Dispose.
            m_Scenes.Add(scene);
            StandInEngine.SceneBuilders[scene] = loaded =>
            {
                GameObject root = new GameObject(scene);
                // The root is built inactive: Unity defers Awake and OnEnable of components added
                // to an inactive object until it is activated, so the view's code first runs with
                // every field the builder set.
                root.SetActive(false);
                // The view is the root's only added component; build receives it and may also hand
                // it to a test's callback.
                build(root.AddComponent<T>());
                root.SetActive(true);
            };
        }

        // The age gate's scene (its screen as UiTests builds it); the gate once the flow has loaded it.
        public Func<UiTests.Gate> AgeGate()
        {
            // Stays null until the flow loads AgeGate and the builder runs; the returned function
            // reads the captured variable, so callers call it after that load.
            UiTests.Gate gate = null;
            Scene<AgeGateView>("AgeGate", view =>
            {
                gate = UiTests.BuildGate(view.gameObject);
                // The built gate is written into the view's private m_AgeGate field.
                EngineTest.Set(view, "m_AgeGate", gate.AgeGate);
            });
            return () => gate;
        }

        public bool OpenAndWait(string action, Func<bool> opened, int frames = 300)
        {
            // If TriggerAction returns false no frames are run and the result is false; otherwise
            // it is true only when opened holds within the frame limit, 300 by default.
            return FlowManager.Instance.TriggerAction(action) && StandInEngine.RunUntil(opened, frames);
        }

        // A touch began and ended on the button, a frame each.
        public void Tap(Component button)
        {
            // The point is the button's transform position, where its collider is centred,
            // projected to the screen.
            Vector3 screen = Camera.WorldToScreenPoint(button.transform.position);
            StandInEngine.FeedTouch(0, TouchPhase.Began, screen);
            // A Step after each phase makes the began and ended touches arrive in separate frames.
            StandInEngine.Step();
            StandInEngine.FeedTouch(0, TouchPhase.Ended, screen);
            StandInEngine.Step();
        }

        // A finger drawn across the screen from one point to the other.
        public void Stroke(Vector3 from, Vector3 to, int steps = 4)
        {
            StandInEngine.FeedTouch(0, TouchPhase.Began, Camera.WorldToScreenPoint(from));
            StandInEngine.Step();
            // With the default 4 steps the finger moves to 25, 50, 75 and 100 percent of the way,
            // so a stroke takes six frames: began, four moves, ended.
            for (int i = 1; i <= steps; ++i)
            {
                StandInEngine.FeedTouch(0, TouchPhase.Moved, Camera.WorldToScreenPoint(Vector3.Lerp(from, to, i / (float)steps)));
                StandInEngine.Step();
            }
            StandInEngine.FeedTouch(0, TouchPhase.Ended, Camera.WorldToScreenPoint(to));
            StandInEngine.Step();
        }

        public static T Add<T>(GameObject parent, string name) where T : Component
        {
            GameObject child = new GameObject(name);
            // SetParent with worldPositionStays false puts the child at its parent's origin.
            child.transform.SetParent(parent.transform, false);
            // GetComponent comes first because some types, such as Transform, already exist on a
            // new GameObject, and AddComponent would not add a second.
            return child.GetComponent<T>() ?? child.AddComponent<T>();
        }

        // A button of the scene at its place on the screen, registered with its view.
        public static T Button<T>(View view, string name, float x, float y) where T : UIButton
        {
            T button = Add<T>(view.gameObject, name);
            // Positions are world units on the z 0 plane the cameras face.
            button.transform.position = new Vector3(x, y, 0f);
            button.gameObject.AddComponent<BoxCollider>().size = new Vector3(60f, 60f, 1f);
            view.m_SubjectsList.Add(button);
            return button;
        }

        // A prefab of the project, at its path in Resources.
        public GameObject Prefab(string path)
        {
            // The object is named after the last path segment: Prefabs/Cameras/MainCamera gives
            // MainCamera, and a path with no slash, such as MoreAppsOverlayScreen, keeps its whole
            // text since LastIndexOf returns -1 and Substring starts at 0.
            GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            prefab.transform.parent = m_Assets.transform;
            // Registered at the full path, the key Resources loads use.
            StandInEngine.AddAsset(path, prefab);
            return prefab;
        }

        // A hand with an anchor a finger, each holding the container the nail goes in.
        private T Hand<T>(string path) where T : BaseHand
        {
            T hand = Prefab(path).AddComponent<T>();
            // Five of each, one per finger.
            hand.m_HDFingers = new GameObject[5];
            hand.m_NailAnchors = new GameObject[5];
            for (int i = 0; i < 5; ++i)
            {
                hand.m_NailAnchors[i] = Add<Transform>(hand.gameObject, "Anchor" + i).gameObject;
                // Anchors sit 100 apart in a row: x -200, -100, 0, 100, 200, all at y 100.
                hand.m_NailAnchors[i].transform.localPosition = new Vector3(-200f + 100f * i, 100f, 0f);
                // The container carries HandController's NAIL_ANCHOR_CONTAINER name and a 60 by
                // 100 collider, the nail's size.
                GameObject container = Add<BoxCollider>(hand.m_NailAnchors[i], global::HandController.NAIL_ANCHOR_CONTAINER).gameObject;
                container.GetComponent<BoxCollider>().size = new Vector3(60f, 100f, 1f);
                // Moved only on the place-nails screen, which enables the nail it shows.
                container.AddComponent<TransformableController>().m_IsEnabled = false;
                hand.m_HDFingers[i] = Add<MeshRenderer>(hand.gameObject, "Finger" + i).gameObject;
                hand.m_HDFingers[i].SetActive(false);
            }
            return hand;
        }

        // The nail: a collider a shape, its glitter canvas scored by its evaluation, its pattern and sticker layers.
        private void Nail()
        {
            // The nail prefab is registered at HandController's NAIL_PREFAB_PATH.
            Nail nail = Prefab(global::HandController.NAIL_PREFAB_PATH).AddComponent<Nail>();
            nail.m_NailShapesLayer = Add<NailShapesLayer>(nail.gameObject, "Shapes");
            nail.m_NailShapesLayer.m_CollidersContainer = Add<Transform>(nail.m_NailShapesLayer.gameObject, "Colliders").gameObject;
            foreach (string shape in GameConstants.NAIL_SHAPES)
            {
                // Each shape gets a 60 by 100 rectangle collider named after the shape, matching
                // the nail quad's size.
                Add<PolygonCollider2D>(nail.m_NailShapesLayer.m_CollidersContainer, shape + "_Collider").points =
                    new[] { new Vector2(-30f, -50f), new Vector2(-30f, 50f), new Vector2(30f, 50f), new Vector2(30f, -50f) };
                // The shape's mask: opaque where the nail is.
                Texture2D mask = new Texture2D(8, 8);
                // 8 by 8 is 64 pixels, all white.
                mask.SetPixels(Enumerable.Repeat(Color.white, 64).ToArray());
                mask.Apply();
                // One mask per shape, under HandData's mask path plus the shape name.
                StandInEngine.AddAsset(HandData.MASK_TEXTURE_PATH + shape, mask);
            }
            nail.m_NailGlitterLayer = Add<NailsGlitterLayer>(nail.gameObject, "Glitter");
            GlitterCanvas canvas = Quad<GlitterCanvas>(nail.m_NailGlitterLayer.gameObject, "Canvas");
            // Quad already added a MeshRenderer; the canvas is pointed at it.
            canvas.m_Renderer = canvas.GetComponent<MeshRenderer>();
            canvas.gameObject.AddComponent<BoxCollider>();
            canvas.m_Evaluation = canvas.gameObject.AddComponent<NorleRiaCanvasEvaluation>();
            // The evaluation and the canvas reference each other.
            canvas.m_Evaluation.m_Canvas = canvas;
            nail.m_NailGlitterLayer.m_Canvas = canvas;
            nail.m_NailGlitterLayer.m_GlitterMaskCanvas = Quad<TelraTia.Drawing.TouchableCanvas>(nail.m_NailGlitterLayer.gameObject, "GlitterMask");
            nail.m_NailGlitterLayer.m_GlitterMaskCanvas.m_Renderer = nail.m_NailGlitterLayer.m_GlitterMaskCanvas.GetComponent<MeshRenderer>();
            nail.m_NailPatternLayer = Add<NailPatternsLayer>(nail.gameObject, "Pattern");
            nail.m_NailPatternLayer.m_PatternRenderer = Quad<MeshRenderer>(nail.m_NailPatternLayer.gameObject, "Renderer");
            nail.m_NailCharacterLayer = Add<NailStickersLayer>(nail.gameObject, "Characters");
            nail.m_NailStickersLayer = Add<NailStickersLayer>(nail.gameObject, "Stickers");
            foreach (NailStickersLayer layer in new[] { nail.m_NailCharacterLayer, nail.m_NailStickersLayer })
            {
                // Each sticker layer's private mask anchor is set to a child of its own.
                EngineTest.Set(layer, "m_WorldSpaceMaskAnchor", Add<Transform>(layer.gameObject, "MaskAnchor"));
            }
            nail.m_NailCompletionParticleSystem = Add<ParticleSystem>(nail.gameObject, "Completion");
            nail.m_StickerOnTapPosition = Add<Transform>(nail.gameObject, "StickerOnTap");
        }

        // A nail-sized quad (60 x 100) drawn by a renderer, as the nail's layers are.
        private static T Quad<T>(GameObject parent, string name) where T : Component
        {
            T quad = Add<T>(parent, name);
            Mesh mesh = new Mesh();
            // The mesh holds only bounds, one unit on each side; with the 60 by 100 scale the
            // renderer covers 60 by 100 units, the nail's size.
            mesh.bounds = new Bounds(Vector3.zero, Vector3.one);
            quad.gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
            // GetComponent comes first since T may itself be the MeshRenderer.
            MeshRenderer renderer = quad.GetComponent<MeshRenderer>() ?? quad.gameObject.AddComponent<MeshRenderer>();
            renderer.material = new Material(Shader.Find("TelraTia/Colouring"));
            quad.transform.localScale = new Vector3(60f, 100f, 1f);
            return quad;
        }

        // The Match This challenge selection: a tray of challenge cards made from the card prefab, each with its
        // selection button, the stars under it, the medal and the titles.
        public void ChallengeSelection()
        {
            // The card template lives under the inactive asset root; the selection view makes its
            // cards from it.
            HandScrollDataItem card = Add<HandScrollDataItem>(m_Assets, "Card");
            card.m_LockSpritesAndText = new HandScrollDataItem.LockSpritesAndText();
            card.m_ToBeDisplayed = Add<Transform>(card.gameObject, "Display").gameObject;
            ChallengeSelectionButton select = Add<ChallengeSelectionButton>(card.m_ToBeDisplayed, "Select");
            select.gameObject.AddComponent<BoxCollider>().size = new Vector3(150f, 150f, 1f);
            select.m_StarSprite = Add<AlriLix>(select.gameObject, "Star");
            // Each card's selection button leads to the hand screen.
            select.m_ActionKey = "GO_TO_HAND_NAIL_SELECTION";
            GameObject star = Add<AlriLix>(m_Assets, "BottomStar").gameObject;
            Scene<ChallengeSelectionView>("ChallengeSelection_MatchThis", view =>
            {
                view.m_Activity = eActivityId.MATCH_THIS;
                view.m_InactivityTimerData = new InactivityView.InactivityTimerData[0];
                view.m_ScrollData = Add<ScrollData>(view.gameObject, "Data");
                view.m_ScrollItemController = Add<ScrollItemController>(view.gameObject, "Tray");
                view.m_ScrollItemController.m_InitialScrollData = view.m_ScrollData;
                view.m_ScrollItemController.DetectButtonsInItemContainer = true;
                Transform begin = Add<Transform>(view.gameObject, "Begin");
                begin.position = new Vector3(-300f, 0f, 0f);
                Transform end = Add<Transform>(view.gameObject, "End");
                end.position = new Vector3(300f, 0f, 0f);
                // The tray shows items between x -300 and 300 and holds three containers.
                EngineTest.Set(view.m_ScrollItemController, "m_BeginClippingPoint", begin);
                EngineTest.Set(view.m_ScrollItemController, "m_EndClippingPoint", end);
                EngineTest.Set(view.m_ScrollItemController, "m_NbItemContainer", 3);
                view.m_ScrollDataItemPrefab = card;
                view.m_BottomStarPrefab = star;
                view.m_BottomStarContainer = Add<Transform>(view.gameObject, "Stars");
                view.m_ChallengeSelectionItemManager = Add<ChallengeSelectionItemManager>(view.gameObject, "Cards");
                view.m_Flash = Add<MeshRenderer>(view.gameObject, "Flash");
                view.m_Medal = Add<Medal>(view.gameObject, "Medal");
                view.m_Medal.m_StarSprite = Add<AlriLix>(view.m_Medal.gameObject, "Star");
                EngineTest.Set(view, "m_Title", Add<Transform>(view.gameObject, "Title").gameObject);
                EngineTest.Set(view, "m_MedalTitle", Add<Transform>(view.gameObject, "MedalTitle").gameObject);
            });
        }

        // The card of that challenge, once the selection shows it.
        public static ChallengeSelectionButton Card(string challenge)
        {
            // The template under the inactive root and any card the tray hides fail
            // activeInHierarchy, so only a shown card is found; the result is null if none
            // matches.
            return Array.Find(Object.FindObjectsOfType<ChallengeSelectionButton>(), button => button.m_ChallengeName == challenge && button.gameObject.activeInHierarchy);
        }

        // A tray of those items at the top of the screen.
        public static TTray Tray<TTray, TItem>(View view, string name, ScrollData data, params string[] ids) where TTray : ScrollItemController where TItem : ScrollDataItem
        {
            // Trays sit at y 230, near the top of the screen.
            TTray tray = EngineTest.MakeTray<TTray, TItem>(view.gameObject, new Vector3(0f, 230f, 0f), 150f, data, ids);
            tray.name = name;
            // Including inactive items, every colour item gets a bottle cap child.
            foreach (ColorScrollDataItem item in data.GetComponentsInChildren<ColorScrollDataItem>(true))
            {
                item.m_BottleCap = Add<AlriLix>(item.m_ToBeDisplayed, "Cap");
            }
            return tray;
        }

        // A slider 400 wide, its knob from one end to the other, registered with its view.
        public static UISlider Slider(View view, float x, float y)
        {
            UISlider slider = Add<UISlider>(view.gameObject, "Slider");
            slider.transform.position = new Vector3(x, y, 0f);
            // The collider is taken, not added, so it is already on the slider's object once
            // UISlider is added.
            slider.GetComponent<BoxCollider>().size = new Vector3(400f, 40f, 1f);
            slider.m_MinBound = Add<Transform>(slider.gameObject, "Min");
            // The knob's bounds sit 200 either side of centre, giving the slider's 400 width.
            slider.m_MinBound.localPosition = new Vector3(-200f, 0f, 0f);
            slider.m_MaxBound = Add<Transform>(slider.gameObject, "Max");
            slider.m_MaxBound.localPosition = new Vector3(200f, 0f, 0f);
            slider.m_Slider = Add<Transform>(slider.gameObject, "Knob");
            view.m_SubjectsList.Add(slider);
            return slider;
        }

        // A nail step screen: its tray, the hints, the next and back buttons.
        private static void Step<TItem>(NailView view, eNailViewActivity activity, ScrollData data, params string[] ids) where TItem : ScrollDataItem
        {
            view.m_InactivityTimerData = new InactivityView.InactivityTimerData[0];
            view.m_DraggableScrollController = Tray<DraggableScrollItemController, TItem>(view, "Tray", data, ids);
            view.m_WheelPulseHint = Add<PulseObject>(view.gameObject, "WheelHint");
            view.m_NextButtonPulseHint = Add<PulseObject>(view.gameObject, "NextHint");
            // Next sits at the right below centre and Back above it, both given the step's
            // activity; only Back is marked as a back button.
            view.m_NextButton = Button<NextModeButton>(view, "Next", 330f, -150f);
            view.m_NextButton.m_CurrentActivity = activity;
            view.m_BackButton = Button<NextModeButton>(view, "Back", 330f, 150f);
            view.m_BackButton.m_CurrentActivity = activity;
            view.m_BackButton.m_BackButton = true;
        }

        // A character or sticker step: its tray of items (each with its outline, its prefab in the folder), its item
        // manager holding the sticker game and the stage the stickers go on.
        private CustomStickerItemManager Stickers(NailView view, eNailViewActivity activity, string folder, params string[] ids)
        {
            // The folder names both the tray's data object and the prefab folder: Characters and
            // CharacterKitty give Prefabs/GameScene/NailView/Characters/CharacterKitty.
            Step<DraggableScrollDataItem>(view, activity, Add<ScrollData>(view.gameObject, folder), ids);
            foreach (DraggableScrollDataItem item in view.GetComponentsInChildren<DraggableScrollDataItem>(true))
            {
                // Each tray item and each item prefab gets a 40 by 40 square collider from
                // Outline.
                Outline(item.m_ToBeDisplayed);
            }
            foreach (string id in ids)
            {
                GameObject prefab = Prefab("Prefabs/GameScene/NailView/" + folder + "/" + id);
                prefab.AddComponent<MeshRenderer>();
                Outline(prefab);
            }
            CustomStickerItemManager items = Add<CustomStickerItemManager>(view.gameObject, "Items");
            items.m_ActivityType = activity;
            // The stage manager sits under the sticker game, which sits under the item manager;
            // the views find the game with GetComponentInChildren.
            Add<CustomStickerOnStageManager>(Add<StickerGameManager>(items.gameObject, "StickerGame").gameObject, "Stage");
            return items;
        }

        private static void Outline(GameObject item)
        {
            item.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-20f, -20f), new Vector2(-20f, 20f), new Vector2(20f, 20f), new Vector2(20f, -20f) };
        }

        // The four nail steps, as their scenes hold them; the polish one has the button back to the hand.
        public void NailSteps()
        {
            Scene<NailPolishView>("NailPolish", view =>
            {
                LockableScrollData colors = Add<LockableScrollData>(view.gameObject, "Colors");
                // The polish tray starts with the default colour, then Pink, SkyBlue and Red; Pink
                // is what the Match This test picks.
                Step<ColorScrollDataItem>(view, eNailViewActivity.POLISH, colors, NailPolishView.DEFAULT_COLOR_ID, "Pink", "SkyBlue", "Red");
                EngineTest.Set(view, "m_ScrollData", colors);
                view.m_ColorBrushVisual = Add<Transform>(view.gameObject, "ColorBrush");
                view.m_EraserBrushVisual = Add<Transform>(view.gameObject, "EraserBrush");
                view.m_InitialBrushSizeButton = Button<BrushSizeButton>(view, "Brush", 330f, 50f);
                view.m_InitialBrushSizeButton.gameObject.AddComponent<AlriLix>();
                view.m_InitialBrushSizeButton.m_ColorBrushTexture = new Texture2D(64, 64);
                view.m_InitialBrushSizeButton.m_GlitterBrushTexture = new Texture2D(64, 64);
                Add<SubjectItemManager>(view.gameObject, "Items");
                // The initial brush size button is the view's only selectable button.
                view.m_SelectableButtons = new UIButton[] { view.m_InitialBrushSizeButton };
                // This button's action returns to the hand screen; the flow tests use it to leave
                // after the polish step.
                Button<PolishHandViewButton>(view, "HandView", -330f, 250f).m_ActionKey = "GO_TO_HAND_NAIL_SELECTION";
            });
            Scene<NailPatternView>("NailPattern", view =>
            {
                Step<PatternScrollDataItem>(view, eNailViewActivity.PATTERNS, Add<ScrollData>(view.gameObject, "Patterns"), NailPatternView.EMPTY_NAIL_ID, "PatternHearts", "TipClassic", "PatternDots");
                // The third pattern item, TipClassic when items follow the id order, is made a tip
                // pattern.
                view.GetComponentsInChildren<PatternScrollDataItem>(true)[2].m_PatternType = PatternScrollDataItem.ePatternType.TIP;
                view.m_PaletteScrollController = Tray<CircularScrollItemController, ColorScrollDataItem>(view, "Palette", Add<ScrollData>(view.gameObject, "Palette"), "Red", "White", "Pink", "SkyBlue");
                // The colour wheel on the left edge.
                view.m_PaletteScrollController.transform.position = new Vector3(-380f, 0f, 0f);
                view.m_PaletteScrollController.m_PivotPoint = Add<Transform>(view.gameObject, "Pivot");
                // The pivot is 120 units left of the wheel's centre.
                view.m_PaletteScrollController.m_PivotPoint.position = new Vector3(-500f, 0f, 0f);
                // The palette is registered with the view's subjects as the buttons are.
                view.m_SubjectsList.Add(view.m_PaletteScrollController);
                view.m_Slider = Slider(view, 0f, 100f);
                Add<SubjectItemManager>(view.gameObject, "Items");
            });
            Scene<NailCharacterView>("NailCharacter", view =>
            {
                view.m_StickerItemManager = Stickers(view, eNailViewActivity.CHARACTER, "Characters", "CharacterKitty", "CharacterPuppy");
                // The view keeps the game object of the sticker game found under its item manager.
                view.m_StickerGameManager = view.m_StickerItemManager.GetComponentInChildren<StickerGameManager>(true).gameObject;
            });
            Scene<NailStickerView>("NailSticker", view =>
            {
                view.m_StickerItemManager = Stickers(view, eNailViewActivity.STICKERS, "Stickers", "Sun", "Daisy", "YellowStar", "HexaGem");
                view.m_StickerGameManager = view.m_StickerItemManager.GetComponentInChildren<StickerGameManager>(true).gameObject;
            });
        }

        // The main menu: its buttons, the Match This panel made from its prefab with a star per challenge under it, the
        // medal, the remove-ads button and the confetti.
        public void MainMenu(Action<MainMenuView> built)
        {
            HandScrollDataItem panel = Add<HandScrollDataItem>(m_Assets, "MatchThisPanel");
            // The panel prefab has no anchors and one hand child.
            panel.m_Anchors = new Transform[0];
            panel.m_Hand = Add<Transform>(panel.gameObject, "Hand").gameObject;
            Scene<MainMenuView>("MainMenu", view =>
            {
                view.m_InactivityTimerData = new InactivityView.InactivityTimerData[0];
                view.m_MatchThisPanelPrefab = panel;
                view.m_MatchThisContainer = Add<Transform>(view.gameObject, "MatchThis").gameObject;
                view.m_MatchThisStarsHolder = Add<Transform>(view.gameObject, "Stars").gameObject;
                // One star per Match This challenge, so the holder matches however many challenges
                // load.
                for (int i = 0; i < ChallengeManager.Instance.MatchThisChallenges.Count; ++i)
                {
                    Add<AlriLix>(view.m_MatchThisStarsHolder, "Star" + i);
                }
                view.m_Medal = Add<Medal>(view.gameObject, "Medal");
                view.m_Medal.m_StarSprite = Add<AlriLix>(view.m_Medal.gameObject, "Star");
                view.m_ConfettiMaker = Add<ConfettiMaker>(view.gameObject, "Confetti");
                // The confetti template lives under the asset root too.
                view.m_ConfettiMaker.m_ConfettiPrefabs = new[] { Add<Confetti>(m_Assets, "Confetti") };
                view.m_RemoveAdsButton = Add<Transform>(view.gameObject, "RemoveAds").gameObject;
                view.m_MatchThisButton = Button<UIButton>(view, "MatchThisButton", -200f, -200f);
                view.m_FreeStyleButton = Button<UIButton>(view, "FreeStyleButton", 200f, -200f);
                view.m_MedalButton = Button<UIButton>(view, "MedalButton", -330f, 250f);
                view.m_StoreButton = Button<UIButton>(view, "StoreButton", 330f, -250f);
                view.m_AlbumButton = Button<UIButton>(view, "AlbumButton", 250f, -250f);
                view.m_SettingsButton = Button<UIButton>(view, "SettingsButton", 170f, -250f);
                // The test's callback runs last, while the root is still inactive, so the view it
                // receives is complete.
                built(view);
            });
        }

        // The free-style / Match This hand screen: a button on each nail, the background, skin and shape buttons,
        // the home and finish buttons and the camera that takes the finish snapshot.
        public void HandNailSelection(Action<HandNailSelectionView> built = null)
        {
            Scene<HandNailSelectionView>("HandNailSelection", view =>
            {
                view.m_InactivityTimerData = new InactivityView.InactivityTimerData[0];
                view.m_NailGlowHints = new Animation[0];
                view.m_BackgroundMaterialPaths = new[] { "Background1", "Background2", "Background3" };
                // Five nail buttons, indexed 0 to 4, all placed at the centre.
                view.m_NailButtons = new UIButton[5];
                for (int i = 0; i < 5; ++i)
                {
                    view.m_NailButtons[i] = Button<UIButton>(view, "Nail" + i, 0f, 0f);
                }
                view.m_BackgroundButton = Button<UIButton>(view, "Background", -330f, 250f);
                view.m_SkinToneButton = Button<UIButton>(view, "SkinTone", -330f, 170f);
                view.m_NailShapeButton = Button<UIButton>(view, "NailShape", -330f, 90f);
                HomeButton home = Button<HomeButton>(view, "Home", -330f, -250f);
                CancelButton cancel = Button<CancelButton>(view, "Cancel", -330f, -170f);
                view.m_HomeOKButton = Button<OkButton>(view, "Ok", -250f, -250f);
                // The array's type is HomeButton, so CancelButton and OkButton convert to it; each
                // of the three then refers to all three.
                foreach (HomeButton button in new[] { home, cancel, view.m_HomeOKButton })
                {
                    button.m_HomeButton = home;
                    button.m_CancelButton = cancel;
                    button.m_OkButton = view.m_HomeOKButton;
                }
                FinalizeButton finish = Button<FinalizeButton>(view, "Finish", 330f, -250f);
                finish.m_ActionKey = "GO_TO_HAND_PAYOFF";
                finish.m_IconSprite = finish.gameObject.AddComponent<AlriLix>();
                Camera pictureCamera = Add<Camera>(view.gameObject, "PictureCamera");
                // A disabled camera renders nothing on its own each frame.
                pictureCamera.enabled = false;
                EngineTest.Set(finish, "m_PictureCamera", pictureCamera);
                // Where the finish button comes in from when a challenge is met.
                foreach (string anchor in new[] { "m_FirstFromAnchor", "m_FirstToAnchor", "m_SecondFromAnchor", "m_SecondToAnchor" })
                {
                    // The four anchors are set by field name and all start at the view's origin.
                    EngineTest.Set(finish, anchor, Add<Transform>(view.gameObject, anchor));
                }
                view.m_FinalizeButton = finish;
                // built may be null when a test needs the screen but not its view.
                if (built != null)
                {
                    built(view);
                }
            });
        }
    }
}
