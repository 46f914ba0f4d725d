using System.Collections.Generic;
using System.IO;
using TelraTia.Drawing;
using UnityEngine;
using Xunit;

namespace NailSalon.Tests
{
    // The salon's pieces that stand on their own: coverage of a painted texture, the gallery on disk,
    // the cameras and the letterbox of a narrow screen.
    public class SalonTests : EngineTest
    {
        [Fact]
        public void CoverageCountsOnlyTheOpaquePartOfTheTextureAndTheShareEachColourPainted()
        {
            GameObject cameraObject = new GameObject("Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();

            // A 100 x 100 surface whose texture is opaque on its left half only.
            Texture2D texture = new Texture2D(64, 64);
            texture.wrapMode = TextureWrapMode.Clamp;
            for (int x = 0; x < 64; ++x)
            {
                for (int y = 0; y < 64; ++y)
                {
                    texture.SetPixel(x, y, x < 32 ? Color.white : Color.clear);
                }
            }
            texture.Apply();
            GameObject surface = new GameObject("Nail");
            Mesh quad = new Mesh();
            quad.bounds = new Bounds(Vector3.zero, Vector3.one);
            surface.AddComponent<MeshFilter>().sharedMesh = quad;
            MeshRenderer renderer = surface.AddComponent<MeshRenderer>();
            renderer.material = new Material(Shader.Find("TelraTia/Colouring"));
            renderer.material.mainTexture = texture;
            surface.transform.localScale = new Vector3(100f, 100f, 1f);

            CanvasEvaluation evaluation = surface.AddComponent<CanvasEvaluation>();
            evaluation.GenerateReadableTextureCheckpoints(renderer);
            // The grid every 10 units over -50..50 keeps the 5 columns left of the middle: 55 points.
            Assert.Equal(55, evaluation.CheckPointCount);

            for (int x = -50; x <= -10; x += 10)
            {
                for (int y = -50; y <= -10; y += 10)
                {
                    evaluation.TestHits(new Vector3(x, y, 0f), new Vector3(x, y, 0f), "Pink");
                }
            }
            evaluation.TestHits(new Vector3(20f, 0f, 0f), new Vector3(20f, 0f, 0f), "Pink");

            Assert.Equal(25, evaluation.HitCount);
            Assert.Equal(25f / 55f, evaluation.GetPointValues()["Pink"], 4);
            Assert.Equal(25f / 55f / evaluation.CompleteRatio, evaluation.Percentage, 4);
            Assert.False(evaluation.IsCompleted);

            Object.DestroyImmediate(surface);
            Object.DestroyImmediate(cameraObject);
        }

        [Fact]
        public void GalleryKeepsTheLast25CreationsOnDiskAndDeletesOne()
        {
            GalleryItemManager gallery = GalleryItemManager.Instance;
            gallery.ResetGallery();
            string folder = Path.Combine(Application.persistentDataPath, "Gallery");

            for (int i = 0; i < 27; ++i)
            {
                Texture2D thumbnail = new Texture2D(4, 4);
                thumbnail.SetPixel(0, 0, new Color(i / 255f, 0f, 0f, 1f));
                thumbnail.Apply();
                Assert.True(gallery.AddToGallery(thumbnail, new Dictionary<string, object>()));
            }

            Assert.Equal(25, gallery.GalleryItems.Count);
            Assert.Equal(25, Directory.GetFiles(folder, "Thumbnail_*.png").Length);
            // The two oldest went: the first kept is the third one added, now at index 0.
            Assert.True(gallery.GetGalleryItem(0).LoadThumbnail(true));
            Assert.Equal(2, Mathf.RoundToInt(gallery.GetGalleryItem(0).Thumbnail.GetPixel(0, 0).r * 255f));

            gallery.RemoveFromGallery(3);
            Assert.Equal(24, gallery.GalleryItems.Count);
            Assert.Equal(24, Directory.GetFiles(folder, "Thumbnail_*.png").Length);
            Assert.False(File.Exists(Path.Combine(folder, "Thumbnail_24.png")));
            Assert.Equal(6, Mathf.RoundToInt(gallery.GetGalleryItem(3).Thumbnail.GetPixel(0, 0).r * 255f));

            gallery.ResetGallery();
            Assert.Empty(Directory.GetFiles(folder, "Thumbnail_*.png"));
        }

        [Fact]
        public void CameraManagerMakesTheMainAndGuiCamerasFromTheirPrefabsAndLetterboxesANarrowScreen()
        {
            StandInEngine.SetScreenSize(1024, 1024);
            if (!CameraManager.IsInstanceNull)
            {
                Object.DestroyImmediate(CameraManager.Instance.gameObject);
            }
            // The project's camera prefabs, kept out of the scene as assets are.
            GameObject assets = new GameObject("Assets");
            assets.SetActive(false);
            foreach (string name in new[] { "MainCamera", "GUICamera" })
            {
                GameObject prefab = new GameObject(name);
                prefab.transform.SetParent(assets.transform);
                prefab.transform.localPosition = new Vector3(0f, 0f, -10f);
                prefab.AddComponent<Camera>().orthographic = true;
                StandInEngine.AddAsset("Prefabs/Cameras/" + name, prefab);
            }

            CameraManager.Init();

            Camera main = CameraManager.Instance.MainCamera;
            Camera gui = CameraManager.Instance.GUICamera;
            Assert.True(main != null && gui != null && main != gui);
            Assert.Equal(-10f, main.transform.localPosition.z);
            // 768 units wide at 4:3, bands above and below.
            Assert.Equal(288f, main.orthographicSize, 3);
            Assert.Equal(0.125f, main.rect.y, 3);
            Assert.Equal(0.75f, main.rect.height, 3);
            Assert.Equal(0.75f, gui.rect.height, 3);

            Object.DestroyImmediate(CameraManager.Instance.gameObject);
            Object.DestroyImmediate(main.gameObject);
            Object.DestroyImmediate(gui.gameObject);
            Object.DestroyImmediate(assets);
            StandInEngine.RefreshResources();
        }
    }
}
