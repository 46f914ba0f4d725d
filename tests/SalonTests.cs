/*
 * Tests the salon's self-contained pieces one at a time. One test checks coverage checkpoints laid
 * over a texture or a nail-sized quad and scored by touches. One checks a drawing canvas's own
 * texture and brush reach. Others cover the designer certificate reached through the flow, the
 * capped gallery on disk, and the camera manager's letterbox. Tests that touch shared singletons
 * (FlowManager, LocalizationManager, GalleryItemManager, CameraManager) restore or destroy them at
 * their end so that later tests start from a fresh instance.
 */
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
            // A camera tagged MainCamera exists while the checkpoints are made and tested, and is
            // destroyed with the surface at the end.
            GameObject cameraObject = new GameObject("Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();

            // A 100 x 100 surface whose texture is opaque on its left half only.
            Texture2D texture = new Texture2D(64, 64);
            // Clamp keeps samples at the quad's edges from wrapping to the opposite column, so the
            // grid's outermost points at -50 and 50 read their own side of the texture.
            texture.wrapMode = TextureWrapMode.Clamp;
            for (int x = 0; x < 64; ++x)
            {
                for (int y = 0; y < 64; ++y)
                {
                    // Columns 0 to 31 are white and 32 to 63 transparent, so the quad's centre
                    // column, at pixel 32, already falls on the clear side.
                    texture.SetPixel(x, y, x < 32 ? Color.white : Color.clear);
                }
            }
            texture.Apply();
            MeshRenderer renderer = MakeSurface(100f);
            GameObject surface = renderer.gameObject;
            renderer.material.mainTexture = texture;

            CanvasEvaluation evaluation = surface.AddComponent<CanvasEvaluation>();
            evaluation.GenerateReadableTextureCheckpoints(renderer);
            // The grid every 10 units over -50..50 keeps the 5 columns left of the middle: 55 points.
            Assert.Equal(55, evaluation.CheckPointCount);

            // Five columns by five rows, x and y from -50 to -10, all on opaque checkpoints: 25
            // hits out of 55.
            for (int x = -50; x <= -10; x += 10)
            {
                for (int y = -50; y <= -10; y += 10)
                {
                    evaluation.TestHits(new Vector3(x, y, 0f), new Vector3(x, y, 0f), "Pink");
                }
            }
            // The point at x 20 lies over the transparent half, where no checkpoint was made, so
            // it leaves the hit count at 25.
            evaluation.TestHits(new Vector3(20f, 0f, 0f), new Vector3(20f, 0f, 0f), "Pink");

            Assert.Equal(25, evaluation.HitCount);
            Assert.Equal(25f / 55f, evaluation.GetPointValues()["Pink"], 4);
            // Percentage is the painted share divided by the completion ratio; 25/55 is about
            // 0.455, and the test asserts the evaluation is not completed at that share.
            Assert.Equal(25f / 55f / evaluation.CompleteRatio, evaluation.Percentage, 4);
            Assert.False(evaluation.IsCompleted);

            Object.DestroyImmediate(surface);
            Object.DestroyImmediate(cameraObject);
        }

        // A square quad of the given world size centred on the origin, as a nail or a drawing surface is.
        private static MeshRenderer MakeSurface(float size)
        {
            // The mesh has no vertices, only bounds of one unit, so the renderer's bounds are the
            // size given in the scale, centred on the origin.
            GameObject surface = new GameObject("Surface");
            Mesh quad = new Mesh();
            quad.bounds = new Bounds(Vector3.zero, Vector3.one);
            surface.AddComponent<MeshFilter>().sharedMesh = quad;
            MeshRenderer renderer = surface.AddComponent<MeshRenderer>();
            renderer.material = new Material(Shader.Find("TelraTia/Colouring"));
            surface.transform.localScale = new Vector3(size, size, 1f);
            return renderer;
        }

        // Polish coverage: touches scored as GlitterCanvas scores them, with the colour's id.
        [Fact]
        public void PolishCoverageCountsAPointOnceAndANewColourTakesItOverWithoutCountingAgain()
        {
            GameObject nail = MakeSurface(20f).gameObject;
            NorleRiaCanvasEvaluation evaluation = nail.AddComponent<NorleRiaCanvasEvaluation>();
            // On a 20-unit quad the points sit at -10, 0 and 10 on each axis.
            evaluation.GenerateDynamicCheckpoints(nail); // 3 x 3 points, 10 apart

            // Two rows (y -10 and 0) by three columns are painted Pink: 6 of the 9 points, each
            // touch scoring a new point and so returning true.
            for (float x = -10f; x <= 10f; x += 10f)
            {
                for (float y = -10f; y <= 0f; y += 10f)
                {
                    Assert.True(evaluation.TestHits(new Vector3(x, y, 0f), new Vector3(x, y, 0f), "Pink"));
                }
            }
            // Two thirds painted, where 0.8 counts as full.
            Assert.Equal(6f / 9f / 0.8f, evaluation.Percentage, 4);
            // The touch at (5, 5) lies between checkpoints and reaches none not yet painted Pink,
            // so it returns false.
            Assert.False(evaluation.TestHits(new Vector3(5f, 5f, 0f), new Vector3(5f, 5f, 0f), "Pink"));
            // Repainting the already-counted centre point Red returns true, and Red's share
            // becomes 1/9, but the overall percentage stays at 6/9 over 0.8 because the point was
            // already counted.
            Assert.True(evaluation.TestHits(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), "Red"));
            Assert.Equal(6f / 9f / 0.8f, evaluation.Percentage, 4);
            Assert.Equal(1f / 9f, evaluation.GetPointValues()["Red"], 4);

            Object.DestroyImmediate(nail);
        }

        // Drawing canvas: a canvas that makes its own texture, as by default, and its evaluation's brush.
        [Fact]
        public void ACanvasEvaluatesOnTheTextureItMade()
        {
            MeshRenderer renderer = MakeSurface(100f);
            GameObject surface = renderer.gameObject;
            // The object stays inactive while the canvas and evaluation are configured, so their
            // start-up runs only on activation, with the size, brush and fields already in place.
            surface.SetActive(false);
            TelraTia.Drawing.Canvas canvas = surface.AddComponent<TelraTia.Drawing.Canvas>();
            canvas.m_Renderer = renderer;
            canvas.m_CanvasSize = 64;
            canvas.BrushTexture = new Texture2D(16, 16);
            CanvasEvaluation evaluation = surface.AddComponent<CanvasEvaluation>();
            Set(evaluation, "m_Canvas", canvas);
            // With point generation at start turned off, the checkpoints come only from the
            // explicit call below.
            Set(evaluation, "m_IsGeneratePointsAtStart", false);
            surface.SetActive(true);

            Assert.Equal(64, canvas.CanvasTexture.width);
            Assert.Same(canvas.CanvasTexture, renderer.material.mainTexture);
            evaluation.GenerateDynamicCheckpoints(surface); // 11 x 11 points, 10 apart
            // A 16-pixel brush on 64 pixels over 100 units is 25 units wide: the centre and its four neighbours.
            Assert.True(evaluation.TestHits(Vector3.zero, Vector3.zero));
            Assert.Equal(5, evaluation.HitCount);

            Object.DestroyImmediate(surface);
        }

        // The designer certificate, opened by the flow as the main menu's medal opens it.
        [Fact]
        public void TheDesignerCertificateShowsThePlayersTitleAndANewOneWhenRefreshed()
        {
            // What the start's Configuration and Localization initializers set up.
            ConfigurationManager.Instance.Initialize();
            // The custom-locale flag is saved here and restored in the finally block so later
            // tests see it unchanged.
            bool customLocale = LocalizationManager.Instance.UseCustomLocale;
            LocalizationManager.Instance.UseCustomLocale = true;
            LocalizationManager.Instance.ChangeLanguageTo(SystemLanguage.English);
            DesignerCertificateView view = null;
            // The flow loads the certificate scene through this builder. The root stays inactive
            // until the title and the medal with its star are attached, so the view starts with
            // its fields set.
            StandInEngine.SceneBuilders["DesignerCertificate"] = scene =>
            {
                GameObject root = new GameObject("DesignerCertificate");
                root.SetActive(false);
                view = root.AddComponent<DesignerCertificateView>();
                view.m_DesignerTitle = new GameObject("Title", typeof(MeshRenderer)).AddComponent<LocalizedText>();
                view.m_DesignerTitle.transform.parent = root.transform;
                view.m_DesignerTitle.m_LocalizedKey = "DESIGNER_TITLE_10";
                view.m_Medal = new GameObject("Medal").AddComponent<Medal>();
                view.m_Medal.transform.parent = root.transform;
                view.m_Medal.m_StarSprite = new GameObject("Star").AddComponent<AlriLix>();
                view.m_Medal.m_StarSprite.transform.parent = view.m_Medal.transform;
                root.SetActive(true);
            };
            FlowManager.PrewarmInstance();
            Challenge challenge = ChallengeManager.Instance.GetChallenge("Challenge01");
            try
            {
                Assert.True(FlowManager.Instance.TriggerAction("GO_TO_DESIGNER_CERTIFICATE"));
                Assert.True(StandInEngine.RunUntil(() => view != null && FlowManager.Instance.CurrentView == view, 120));
                // One more frame after the view becomes current lets its start-up write the title
                // before it is read.
                StandInEngine.RunFrames(1);
                TextMesh title = view.m_DesignerTitle.GetComponent<TextMesh>();
                Assert.Equal("Beginner", title.text);

                // Raising Challenge01 to ADVANCED and refreshing changes the title from Beginner
                // to Apprentice and shows the medal's star.
                challenge.CompletionState = Challenge.eCompletionState.ADVANCED;
                view.RefreshDesignerTitle();
                Assert.Equal("Apprentice", title.text);
                Assert.True(view.m_Medal.m_StarSprite.gameObject.activeSelf);
            }
            finally
            {
                // The cleanup undoes the challenge state and locale and removes the builder. It
                // also destroys the flow manager, so no other test inherits this scene or these
                // singletons.
                challenge.CompletionState = Challenge.eCompletionState.NONE;
                LocalizationManager.Instance.UseCustomLocale = customLocale;
                StandInEngine.SceneBuilders.Remove("DesignerCertificate");
                Object.DestroyImmediate(FlowManager.Instance.gameObject);
                if (view != null)
                {
                    Object.DestroyImmediate(view.gameObject);
                }
            }
        }

        [Fact]
        public void GalleryKeepsTheLast25CreationsOnDiskAndDeletesOne()
        {
            GalleryItemManager gallery = GalleryItemManager.Instance;
            // Resetting first removes thumbnails left on disk by earlier runs.
            gallery.ResetGallery();
            string folder = Path.Combine(Application.persistentDataPath, "Gallery");

            for (int i = 0; i < 27; ++i)
            {
                Texture2D thumbnail = new Texture2D(4, 4);
                // Each thumbnail's red channel holds its order of addition, i over 255, so
                // rounding red times 255 reads back i.
                thumbnail.SetPixel(0, 0, new Color(i / 255f, 0f, 0f, 1f));
                thumbnail.Apply();
                Assert.True(gallery.AddToGallery(thumbnail, new Dictionary<string, object>()));
            }

            Assert.Equal(25, gallery.GalleryItems.Count);
            Assert.Equal(25, Directory.GetFiles(folder, "Thumbnail_*.png").Length);
            // The two oldest went: the first kept is the third one added, now at index 0.
            Assert.True(gallery.GetGalleryItem(0).LoadThumbnail(true));
            Assert.Equal(2, Mathf.RoundToInt(gallery.GetGalleryItem(0).Thumbnail.GetPixel(0, 0).r * 255f));

            // Removing index 3 (red 5) shifts the later items down, so index 3 then holds red 6.
            // The test also checks that 24 files remain and that Thumbnail_24.png is gone.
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
            // A square 1024 by 1024 screen is narrower than 4:3. Fitting 1024 pixels of width at
            // 4:3 gives a 768-pixel band, 0.75 of the height, leaving 0.125 above and below. 768
            // units wide at 4:3 is 576 tall, hence an orthographic size of 288.
            StandInEngine.SetScreenSize(1024, 1024);
            // An earlier camera manager is destroyed so that Init builds new cameras from the
            // prefabs registered below.
            if (!CameraManager.IsInstanceNull)
            {
                Object.DestroyImmediate(CameraManager.Instance.gameObject);
            }
            // The project's camera prefabs, kept out of the scene as assets are.
            GameObject assets = new GameObject("Assets");
            // The prefabs sit under an inactive parent, so they stay out of the running scene, and
            // are registered as loadable assets under the Prefabs/Cameras path.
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
            // The registered camera assets are dropped again after their objects are destroyed.
            StandInEngine.RefreshResources();
        }
    }
}
