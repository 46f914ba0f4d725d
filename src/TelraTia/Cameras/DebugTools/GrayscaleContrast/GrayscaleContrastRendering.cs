/*
 * Static switch for a debug camera loaded from Resources. Activate instantiates the prefab once
 * and keeps it across scene loads, Deactivate destroys it, and Toggle picks one of the two
 * depending on whether the camera exists. The prefab is loaded on first use and cached.
 */
using UnityEngine;

namespace TelraTia.Cameras.DebugTools.GrayscaleContrast
{
	public static class GrayscaleContrastRendering 
	{
        #region Fields

        private const string CAMERA_PREFAB_PATH = "Prefabs/GrayscaleContrastCamera";

        private static Camera m_CameraPrefab;
        private static Camera m_ValueContrastCamera;

        #endregion

        #region Functions

        public static void Toggle()
        {
            // Unity's null check treats a destroyed camera as null, so after Deactivate the next
            // Toggle activates again.
            if(m_ValueContrastCamera != null)
            {
                Deactivate();
            }
            else
            {
                Activate();
            }
        }


        public static void Activate()
        {
            if (m_CameraPrefab == null)
            {
                m_CameraPrefab = Resources.Load<Camera>(CAMERA_PREFAB_PATH);
            }

            // A missing prefab leaves everything as it is, and an existing camera prevents a
            // second copy.
            if (m_CameraPrefab != null && m_ValueContrastCamera == null)
            {
                m_ValueContrastCamera = GameObject.Instantiate(m_CameraPrefab);
                GameObject.DontDestroyOnLoad(m_ValueContrastCamera);
            }
        }


        public static void Deactivate()
        {

            if (m_ValueContrastCamera != null)
            {
                GameObject.Destroy(m_ValueContrastCamera.gameObject);
            }
        }

        #endregion
    }
}
