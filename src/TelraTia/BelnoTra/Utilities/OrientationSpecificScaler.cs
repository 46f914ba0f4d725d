/*
 * Multiplies this object's local scale by a configured vector once in Awake, when the screen's
 * current shape matches the chosen orientation. Later orientation changes neither apply nor undo
 * the scale.
 */
using UnityEngine;

namespace TelraTia.BelnoTra.Utilities
{
    public class OrientationSpecificScaler : MonoBehaviour
    {
        #region Enumerators

        private enum eOrientation
        {
            LANDSCAPE,
            PORTRAIT,
        }

        #endregion Enumerators


        #region Inspector

        [SerializeField]
        [Tooltip("The orientation under which scaling should be applied.")]
        private eOrientation m_Orientation;

        [SerializeField]
        [Tooltip("The scale to be applied (multiplicatively).")]
        private Vector3 m_Scale = Vector3.one;

        #endregion Inspector


        #region MonoBehaviour

        private void Awake()
        {
            if (IsEqualToScreenOrientation(m_Orientation))
            {
                // Scaling is per component: a local scale of (2, 2, 1) times (0.5, 1, 1) becomes
                // (1, 2, 1).
                this.transform.localScale = Vector3.Scale(this.transform.localScale, m_Scale);
            }
        }

        #endregion MonoBehaviour

        #region Methods

        private static bool IsEqualToScreenOrientation(eOrientation orientation)
        {
            bool isOrientationEqual = false;

            var width = Screen.width;
            var height = Screen.height;

            // Orientation is judged from Screen width and height alone, and a square screen
            // matches neither value, so nothing is scaled there.
            isOrientationEqual = (orientation == eOrientation.LANDSCAPE) && (width > height);
            isOrientationEqual |= (orientation == eOrientation.PORTRAIT) && (height > width);

            return isOrientationEqual;
        }

        #endregion Methods
    }
}
