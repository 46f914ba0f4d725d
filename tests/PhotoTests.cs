using System;
using System.IO;
using System.Reflection;
using GameEnums;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace NailSalon.Tests
{
    // The hand photo (job 13): the flow opens the Photo scene, the stand-in camera films, the buttons take,
    // retake and accept the picture, and the accepted one is saved as HandPhoto.png.
    public class PhotoTests : EngineTest
    {

        private static T Add<T>(GameObject parent, string name) where T : Component
        {
            GameObject child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child.AddComponent<T>();
        }

        // What HandController.LoadHand makes of the photo hand prefab (prefabs are not written here).
        private static PictureHand LoadPhotoHand()
        {
            PersistantObjectManager.Instance.HandMode = eHandType.PHOTO;
            PersistantObjectManager.Instance.LoadControllers();
            HandController controller = PersistantObjectManager.Instance.HandController;
            PictureHand hand = Add<PictureHand>(controller.gameObject, "PhotoHand");
            hand.m_NailAnchors = new GameObject[5];
            for (int i = 0; i < 5; ++i)
            {
                hand.m_NailAnchors[i] = new GameObject("Anchor" + i);
                hand.m_NailAnchors[i].transform.parent = hand.transform;
                hand.m_NailAnchors[i].transform.localPosition = new Vector3(i - 2f, 1f, 0f);
            }
            hand.m_ToFlipContainer = new GameObject("ToFlip");
            hand.m_ToFlipContainer.transform.parent = hand.transform;
            hand.m_Outline = new GameObject("Outline");
            hand.m_Outline.transform.parent = hand.m_ToFlipContainer.transform;
            hand.m_PictureContainer = new GameObject("Picture");
            hand.m_PictureContainer.transform.parent = hand.transform;
            hand.m_UserHand = Add<MeshRenderer>(hand.m_PictureContainer, "UserHand");
            Set(controller, "m_HandInstance", hand);
            typeof(HandController).GetMethod("LoadHandData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(controller, new object[] { eHandType.PHOTO, true });
            return hand;
        }

        [Fact]
        public void ATakenPictureCanBeRetakenAndTheAcceptedOneIsSavedAsTheHandPhoto()
        {
            string photo = Path.Combine(GameConstants.TEXTURES_SAVE_PATH, "HandPhoto.png");
            if (File.Exists(photo))
            {
                File.Delete(photo);
            }
            PhotoView view = null;
            PhotoModule module = null;
            UIButton take = null, accept = null, retake = null;
            StandInEngine.SceneBuilders["Photo"] = scene =>
            {
                GameObject root = new GameObject("Photo");
                root.SetActive(false);
                view = root.AddComponent<PhotoView>();
                module = root.AddComponent<PhotoModule>();
                module.m_CameraTexture = Add<CameraTexture>(root, "CameraTexture");
                module.m_CameraTexture.gameObject.AddComponent<MeshRenderer>();
                module.m_PictureContainer = Add<PictureContainer>(root, "PictureContainer");
                module.m_PictureContainer.gameObject.AddComponent<MeshRenderer>();
                module.m_ConfirmationPopUp = Add<ConfirmationPopUp>(root, "ConfirmationPopUp");
                module.m_ConfirmationPopUp.gameObject.SetActive(false);
                view.m_LeftAnchor = new GameObject("LeftAnchor");
                view.m_RightAnchor = new GameObject("RightAnchor");
                view.m_LeftAnchor.transform.parent = root.transform;
                view.m_RightAnchor.transform.parent = root.transform;
                view.m_BackButton = Add<UIButton>(root, "Back");
                view.m_TakePictureButton = take = Add<UIButton>(view.m_RightAnchor, "TakePicture");
                view.m_FlipHandButton = Add<UIButton>(view.m_LeftAnchor, "FlipHand");
                view.m_FriendHandButton = Add<UIButton>(view.m_LeftAnchor, "FriendHand");
                view.m_AcceptPictureButton = accept = Add<UIButton>(root, "Accept");
                view.m_RetakePictureButton = retake = Add<UIButton>(root, "Retake");
                view.m_InactivityTimerData = new InactivityView.InactivityTimerData[0];
                view.m_SubjectsList.AddRange(new Subject[] { view.m_BackButton, take, view.m_FlipHandButton, view.m_FriendHandButton, accept, retake });
                root.SetActive(true);
            };
            PictureHand hand = LoadPhotoHand();
            FlowManager.PrewarmInstance();

            try
            {
                Assert.True(FlowManager.Instance.TriggerAction("GO_TO_PHOTO_VIEW"));
                Assert.True(StandInEngine.RunUntil(() => view != null && FlowManager.Instance.CurrentView == view, 120));
                StandInEngine.RunFrames(2);
                Assert.Equal(CameraTexture.eStates.CameraIsCapturing, module.m_CameraTexture.CurrentState);
                Assert.True(module.m_CameraTexture.WebCamTexture.isPlaying);

                take.OnButtonFire();
                // No camera flash in this scene: the confirmation opens at once.
                Assert.True(module.m_ConfirmationPopUp.gameObject.activeSelf);
                Assert.True(accept.gameObject.activeSelf);
                Assert.False(take.gameObject.activeSelf);
                Assert.True(module.m_PictureContainer.GetComponent<Renderer>().enabled);
                Assert.False(module.m_CameraTexture.GetComponent<Renderer>().enabled);

                retake.OnButtonFire();
                Assert.True(take.gameObject.activeSelf);
                Assert.False(accept.gameObject.activeSelf);
                Assert.True(module.m_CameraTexture.GetComponent<Renderer>().enabled);
                Assert.False(File.Exists(photo));

                take.OnButtonFire();
                accept.OnButtonFire();
                Assert.True(File.Exists(photo));
                Texture2D saved = ImageManager.LoadTextureFromDisk(GameConstants.TEXTURES_SAVE_PATH, "HandPhoto.png");
                Assert.Equal(640, saved.width);
                Assert.Equal(480, saved.height);
                Assert.Same(hand.m_PictureTaken, hand.m_UserHand.material.mainTexture);
                Assert.False(hand.m_Outline.activeSelf);
                Assert.True(StandInEngine.RunUntil(() => view == null, 120));
                Assert.True(FlowManager.Instance.IsViewOnTheStack("PLACE_NAILS"));
            }
            finally
            {
                StandInEngine.SceneBuilders.Remove("Photo");
                if (view != null)
                {
                    Object.DestroyImmediate(view.gameObject);
                }
                Object.DestroyImmediate(PersistantObjectManager.Instance.gameObject);
                if (File.Exists(photo))
                {
                    File.Delete(photo);
                }
            }
        }
    }
}
