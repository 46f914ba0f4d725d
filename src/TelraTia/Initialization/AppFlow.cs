/*
 * Hands the active scene to FlowManager's LaunchFromScene with true as the second argument, and
 * does nothing when no FlowManager instance exists.
 */
using UnityEngine.SceneManagement;

namespace TelraTia.Initialization
{
    /// <summary>
    /// Manages initial application flow.
    /// </summary>
    public static class AppFlow
    {
        #region Methods
        public static void Launch()
        {
            var activeScene = SceneManager.GetActiveScene();
            if (!FlowManager.IsInstanceNull)
            {
                FlowManager.Instance.LaunchFromScene(activeScene, true);
            }
        }
        #endregion
    }
}
