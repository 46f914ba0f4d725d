/*
 * Drives the hand-photo flow through SalonScenes. The test registers builders for the
 * PhotoOrModelSelection and Photo scenes that fill in the views' serialized buttons, anchors and
 * module parts. It then opens screens by flow action, taps buttons and runs frames until each view
 * becomes current. The checks cover the hand mode moving from MODEL to PHOTO, the camera texture's
 * state, which buttons show before and after a picture is taken, and that a file is written only
 * on accept. Dispose releases the scenes and deletes the saved photo, so each run starts without
 * it.
 */
using System;
using System.IO;
using GameEnums;
using UnityEngine;
using Xunit;

namespace NailSalon.Tests
{
    // The hand photo: free style from the main menu opens the hand screen with the photo-or-model popup;
    // the photo choice loads the picture hand and opens the Photo scene, where the stand-in camera films and the
    // buttons take, retake and accept the picture; the accepted one is saved as HandPhoto.png.
    public class PhotoTests : EngineTest, IDisposable
    {
        private readonly SalonScenes m_Salon = new SalonScenes();
        /// <summary>
        /// Where the accepted picture is written. The test checks it is absent after a retake and
        /// present after accept, and Dispose removes it.
        /// </summary>
        private readonly string m_Photo = Path.Combine(GameConstants.TEXTURES_SAVE_PATH, "HandPhoto.png");

        public void Dispose()
        {
            m_Salon.Dispose();
            if (File.Exists(m_Photo))
            {
                File.Delete(m_Photo);
            }
        }

        [Fact]
        public void ThePhotoChoiceOpensThePhotoViewWhoseAcceptedPictureIsSavedAsTheHandPhoto()
        {
            // The scene builders fill these in only when the flow loads their scene, so the waits
            // below test for non-null before comparing with the current view.
            PhotoOrModelSelectionView popup = null;
            PhotoView view = null;
            PhotoModule module = null;
            m_Salon.HandNailSelection();
            m_Salon.Scene<PhotoOrModelSelectionView>("PhotoOrModelSelection", built =>
            {
                popup = built;
                popup.m_PhotoButton = SalonScenes.Button<UIButton>(popup, "Photo", -100f, -200f);
                popup.m_ModelButton = SalonScenes.Button<UIButton>(popup, "Model", 100f, -200f);
            });
            m_Salon.Scene<PhotoView>("Photo", built =>
            {
                view = built;
                // The module and its parts are added by hand, each part with the MeshRenderer it
                // needs. The confirmation starts hidden, so the test can see the take-picture tap
                // open it.
                module = view.gameObject.AddComponent<PhotoModule>();
                module.m_CameraTexture = SalonScenes.Add<CameraTexture>(view.gameObject, "CameraTexture");
                module.m_CameraTexture.gameObject.AddComponent<MeshRenderer>();
                module.m_PictureContainer = SalonScenes.Add<PictureContainer>(view.gameObject, "PictureContainer");
                module.m_PictureContainer.gameObject.AddComponent<MeshRenderer>();
                module.m_ConfirmationPopUp = SalonScenes.Add<ConfirmationPopUp>(view.gameObject, "ConfirmationPopUp");
                module.m_ConfirmationPopUp.gameObject.SetActive(false);
                view.m_LeftAnchor = SalonScenes.Add<Transform>(view.gameObject, "LeftAnchor").gameObject;
                view.m_RightAnchor = SalonScenes.Add<Transform>(view.gameObject, "RightAnchor").gameObject;
                view.m_BackButton = SalonScenes.Button<UIButton>(view, "Back", -330f, 250f);
                view.m_TakePictureButton = SalonScenes.Button<UIButton>(view, "TakePicture", 330f, 0f);
                view.m_TakePictureButton.transform.parent = view.m_RightAnchor.transform;
                view.m_FlipHandButton = SalonScenes.Button<UIButton>(view, "FlipHand", -330f, 0f);
                view.m_FlipHandButton.transform.parent = view.m_LeftAnchor.transform;
                view.m_FriendHandButton = SalonScenes.Button<UIButton>(view, "FriendHand", -330f, -100f);
                view.m_FriendHandButton.transform.parent = view.m_LeftAnchor.transform;
                view.m_AcceptPictureButton = SalonScenes.Button<UIButton>(view, "Accept", 330f, -250f);
                view.m_RetakePictureButton = SalonScenes.Button<UIButton>(view, "Retake", 230f, -250f);
                view.m_InactivityTimerData = new InactivityView.InactivityTimerData[0];
            });

            // The main menu's free-style button.
            PersistantObjectManager.Instance.GameMode = eActivityId.FREE_STYLE;
            Assert.True(m_Salon.OpenAndWait("GO_TO_MAIN_MENU", () => FlowManager.Instance.IsViewOnTheStack("MAIN_MENU")));
            Assert.True(m_Salon.OpenAndWait("GO_TO_HAND_NAIL_SELECTION", () => popup != null && FlowManager.Instance.CurrentView == popup));
            // The hand screen starts in MODEL mode; only the photo tap below switches it to PHOTO.
            Assert.Equal(eHandType.MODEL, PersistantObjectManager.Instance.HandMode);

            m_Salon.Tap(popup.m_PhotoButton);
            Assert.True(StandInEngine.RunUntil(() => view != null && FlowManager.Instance.CurrentView == view, 300));
            Assert.Equal(eHandType.PHOTO, PersistantObjectManager.Instance.HandMode);
            PictureHand hand = Assert.IsType<PictureHand>(PersistantObjectManager.Instance.HandController.HandInstance);
            // Two frames let the camera texture reach its capturing state before the first
            // take-picture tap.
            StandInEngine.RunFrames(2);
            Assert.Equal(CameraTexture.eStates.CameraIsCapturing, module.m_CameraTexture.CurrentState);
            m_Salon.Tap(view.m_TakePictureButton);
            // No camera flash in this scene: the confirmation opens at once.
            Assert.True(module.m_ConfirmationPopUp.gameObject.activeSelf);
            Assert.True(view.m_AcceptPictureButton.gameObject.activeSelf);
            Assert.False(view.m_TakePictureButton.gameObject.activeSelf);
            // Retake brings back the take-picture button and writes nothing to disk; only the
            // later accept saves.
            m_Salon.Tap(view.m_RetakePictureButton);
            Assert.True(view.m_TakePictureButton.gameObject.activeSelf);
            Assert.False(File.Exists(m_Photo));

            m_Salon.Tap(view.m_TakePictureButton);
            m_Salon.Tap(view.m_AcceptPictureButton);
            Assert.True(File.Exists(m_Photo));
            // The saved file loads back 640 pixels wide. The hand's material must show the very
            // texture object the PictureHand holds as taken, not a copy.
            Texture2D saved = ImageManager.LoadTextureFromDisk(GameConstants.TEXTURES_SAVE_PATH, "HandPhoto.png");
            Assert.Equal(640, saved.width);
            Assert.Same(hand.m_PictureTaken, hand.m_UserHand.material.mainTexture);
            Assert.True(StandInEngine.RunUntil(() => FlowManager.Instance.IsViewOnTheStack("PLACE_NAILS"), 300));
            // No exception may have been logged at any step of the flow.
            Assert.Empty(StandInEngine.LoggedExceptions);
        }
    }
}
