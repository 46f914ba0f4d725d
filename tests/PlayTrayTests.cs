using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace NailSalon.Tests
{
    // Trays and pause, built as their scenes would build them: components added to inactive
    // objects, serialized fields set, then activated. The GUI camera the scene would register with
    // CameraManager is handed to the containers directly.
    public class PlayTrayTests : EngineTest, System.IDisposable
    {
        private readonly bool m_HadCameraManager = !CameraManager.IsInstanceNull;

        // Empties the test's scene, and drops a CameraManager made on the way (its Awake fails without the
        // camera prefabs).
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
            DraggableScrollItemController tray = MakeTray<DraggableScrollItemController, DraggableScrollDataItem>(root, Vector3.zero, 250f, null, "Item0", "Item1", "Item2", "Item3", "Item4");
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

            // The app sent to the background pauses the game, and brought back resumes it.
            StandInEngine.SendApplicationPause(true);
            Assert.True(PauseManager.Instance.IsPaused);
            Assert.False(sprite.IsPlaying);
            StandInEngine.SendApplicationPause(false);
            Assert.False(PauseManager.Instance.IsPaused);
            Assert.True(sprite.IsPlaying);
        }
    }
}
