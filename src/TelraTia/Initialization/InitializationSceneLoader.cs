using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;

namespace TelraTia.Initialization
{
    /// <summary>
    /// Provide automatic loading of the scene with identifier specified by 
    /// INITIALIZATIION_SCENE_BUILD_INDEX when the application starts. Ensure 
    /// that the scene is included in the build settings, that it is the first 
    /// scene in the list, and that the list is not empty when using this 
    /// component. 
    /// </summary>
    public static class InitializationSceneLoader
    {
        // Public members. 
        #region Properties
        public static bool IsEnabled
        {
            get { return PlayerPrefs.GetInt(PlayerPrefsKeys.IS_ENABLED, 1) == 1; }
            set { PlayerPrefs.SetInt(PlayerPrefsKeys.IS_ENABLED, value ? 1 : 0); }
        }
        #endregion


        // Private constants. 
        #region Constants
        private const int INITIALIZATION_SCENE_BUILD_INDEX = 0;
        #endregion


        #region Private Classes.
        private static class PlayerPrefsKeys
        {
            public const string IS_ENABLED = "Initialization.SceneLoader.IsEnabled";
        }
        #endregion


        #region Unity.
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void InitializeOnLoad()
        {
            if (IsEnabled)
            {
                LoadScene(INITIALIZATION_SCENE_BUILD_INDEX);
            }
        }
        #endregion


        #region Methods
        /// <summary>
        /// Load a new scene using the specified build index.
        /// </summary>
        private static void LoadScene(int buildIndex, LoadSceneMode mode = LoadSceneMode.Additive)
        {
            var activeScene = SceneManager.GetActiveScene();
            if (activeScene.buildIndex != buildIndex)
            {
                SceneManager.LoadScene(buildIndex, mode);
            }
        }
        #endregion
    } // InitializationSceneLoader (class)
} // TelraTia.Initialization (namespace)
