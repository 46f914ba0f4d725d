using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace NailSalon.Tests
{
    // Trays, stickers and pause (jobs 7, 10, 31), built as their scenes would build them: components
    // added to inactive objects, serialized fields set, then activated; touches handed to the item
    // containers as TouchManager hands them. The GUI camera the scene would register with CameraManager
    // is handed to the containers directly (the camera prefabs are not shipped).
    public class PlayTrayTests : EngineTest, System.IDisposable
    {
        private readonly bool m_HadCameraManager = !CameraManager.IsInstanceNull;

        // Empties the test's scene, and drops the CameraManager a sticker's Start made (its Awake
        // fails without the camera prefabs).
        public void Dispose()
        {
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                Object.DestroyImmediate(root);
            }
            if (!m_HadCameraManager && !CameraManager.IsInstanceNull)
            {
                Object.DestroyImmediate(CameraManager.Instance.gameObject);
            }
        }

        private sealed class Recorder : IObserver
        {
            public readonly List<object> Notes = new List<object>();
            public void OnNotify(ISubject subject, object args) { Notes.Add(args); }
        }

        private sealed class TestStickerAssets : ScrollItemAssetManager
        {
            public override GameObject LoadDropItem(string itemId)
            {
                GameObject sticker = new GameObject(itemId);
                sticker.AddComponent<BoxCollider>().size = new Vector3(20f, 20f, 1f);
                return sticker;
            }
        }


        // Boots (which unloads the previous test's scene) and makes the GUI camera the scene holds.
        private static Camera Boot()
        {
            StandInEngine.Boot();
            Camera camera = new GameObject("GUICamera").AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 384f;
            camera.transform.position = new Vector3(0f, 0f, -10f);
            return camera;
        }

        // A horizontal tray of five 100-wide items between x = -250 and x = 250, snapping its items.
        private static DraggableScrollItemController MakeTray(Camera camera)
        {
            GameObject root = new GameObject("Tray");
            root.SetActive(false);
            DraggableScrollItemController tray = MakeTray<DraggableScrollItemController, DraggableScrollDataItem>(root, Vector3.zero, "Item0", "Item1", "Item2", "Item3", "Item4");
            root.SetActive(true);
            GiveCamera(tray, camera);
            StandInEngine.Step();
            return tray;
        }

        private static void GiveCamera(DraggableScrollItemController tray, Camera camera)
        {
            foreach (GameObject container in tray.ItemContainers)
            {
                Set(container.GetComponent<ItemContainer>(), "m_AssignedCamera", camera);
            }
        }

        private static TouchEvent Touch(Camera camera, Vector3 world, TouchPhase phase)
        {
            Vector3 screen = camera.WorldToScreenPoint(world);
            return new TouchEvent { position = new Vector2(screen.x, screen.y), phase = phase, fingerId = 0, tapCount = 1 };
        }

        [Fact]
        public void ATrayScrollsToAnItemSnapsItToTheCentreAndSelectsIt()
        {
            DraggableScrollItemController tray = MakeTray(Boot());
            Recorder recorder = new Recorder();
            tray.RegisterObserver(recorder);

            tray.ScrollTo(2000f, 3);
            Assert.True(StandInEngine.RunUntil(() => !tray.IsScrolling, 300));

            Assert.Equal("Item3", tray.GetSelectedComponent().ItemId);
            GameObject selected = tray.ItemContainers[tray.SelectedIndex];
            Assert.Equal(tray.CenterPoint.position.x, selected.transform.position.x, 0);
            Assert.Contains(BaseItemController.eNotifyState.ITEM_SELECTED, recorder.Notes);
            Assert.Contains(BaseItemController.eNotifyState.SCROLL_FINISHED, recorder.Notes);

            // Snapping lays the tray out again from the item, first after the tray's beginning.
            tray.SnapToItem("Item1");
            GameObject first = tray.ItemContainers[tray.GetTopIndex()];
            Assert.Equal("Item1", first.GetComponent<ItemContainer>().m_ItemId);
            Assert.Equal(-250f + 20f + 50f, first.transform.position.x, 0);
        }

        [Fact]
        public void AStickerDraggedFromTheTrayOntoTheStageIsAddedAndOneReleasedOverTheDeletionAreaIsRemoved()
        {
            Camera camera = Boot();
            DraggableScrollItemController tray = MakeTray(camera);
            new GameObject("Assets").AddComponent<TestStickerAssets>();
            StickerGameManager game = new GameObject("StickerGame").AddComponent<StickerGameManager>();
            GameObject deletion = new GameObject("Deletion");
            deletion.AddComponent<StickerDeletionArea>();
            deletion.AddComponent<BoxCollider>().size = new Vector3(200f, 100f, 10f);
            deletion.transform.position = new Vector3(0f, -300f, 0f);
            StickerOnStageManager stage = new GameObject("Stage").AddComponent<StickerOnStageManager>();
            DraggableItemManager itemManager = new GameObject("Items").AddComponent<DraggableItemManager>();
            tray.RegisterObserver(itemManager);

            DraggableItemContainer container = tray.ItemContainers[tray.SelectedIndex].GetComponent<DraggableItemContainer>();
            Vector3 start = container.transform.position;
            Assert.True(container.OnTouchBegan(Touch(camera, start, TouchPhase.Began)));
            container.OnTouchMoved(Touch(camera, start + new Vector3(0f, 60f, 0f), TouchPhase.Moved));
            container.OnTouchMoved(Touch(camera, new Vector3(10f, 200f, 0f), TouchPhase.Moved));
            Assert.Equal(ItemContainer.TouchSubStates.TouchDrag, container.TouchSubState);
            GiveCamera(tray, camera); // the copy left in the tray
            container.OnTouchEnded(Touch(camera, new Vector3(10f, 200f, 0f), TouchPhase.Ended));
            StandInEngine.Step();

            DroppedItem[] stickers = Object.FindObjectsOfType<DroppedItem>();
            Assert.Single(stickers);
            Assert.Equal(container.m_ItemId, stickers[0].ItemId);
            Assert.Equal(10f, stickers[0].transform.position.x, 0);
            Assert.DoesNotContain(container.gameObject, tray.ItemContainers);
            Assert.True(stage.CanAddStickers());

            stickers[0].transform.position = deletion.transform.position;
            stickers[0].GetComponent<TransformableController>().NotifyObservers(TransformableController.TouchStates.TouchEnd);
            StandInEngine.Step();
            Assert.Empty(Object.FindObjectsOfType<DroppedItem>());
            Assert.True(game.IsInDeletionArea(deletion.transform.position));
        }

        [Fact]
        public void PausingTheGameStopsARunningAnimationAndResumingContinuesIt()
        {
            StandInEngine.Boot();
            GameObject spriteObject = new GameObject("Sprite");
            AlriLixAtlasData atlas = spriteObject.AddComponent<AlriLixAtlasData>();
            AlriLixAnimationData data = spriteObject.AddComponent<AlriLixAnimationData>();
            AlriLixAnimationClip clip = new AlriLixAnimationClip { FPS = 10f, WrapMode = AlriLixAnimationClip.eWrapMode.LOOP };
            for (int i = 0; i < 4; i++)
            {
                atlas.AddSpriteData(new SpriteData { name = "Frame" + i });
                clip.ClipFrames.Add(new AlriLixAnimationFrame(atlas, i));
            }
            data.AnimationClips.Add(clip);
            LandanoAnimatedSprite sprite = spriteObject.AddComponent<LandanoAnimatedSprite>();
            sprite.Play(0);
            StandInEngine.RunFrames(8);

            PauseManager.Instance.Pause();
            int held = sprite.SpriteId;
            StandInEngine.RunFrames(30);
            Assert.False(sprite.IsPlaying);
            Assert.Equal(held, sprite.SpriteId);

            PauseManager.Instance.Resume();
            Assert.True(sprite.IsPlaying);
            StandInEngine.RunFrames(8);
            Assert.NotEqual(held, sprite.SpriteId);
        }
    }
}
