/*
 * Gives the GUI camera's visible area in world units and tests whether a point lies inside it.
 * Sizes are computed from the camera on first access and cached for the rest of the run, so later
 * camera or resolution changes are not picked up.
 */
using UnityEngine;

namespace TelraTia.BelnoTra.Utilities
{
    public class ScreenUtility
    {
        #region Static

        /// <summary>
        /// Negative values mark sizes that have not been computed yet.
        /// </summary>
        private static float m_ScreenHeight = -1f;
        private static float m_ScreenWidth = -1f;

        public static float ScreenHeight
        {
            get
            {
                CheckUpdateDimensions();

                return m_ScreenHeight;
            }
        }

        public static float HalfScreenHeight
        {
            get
            {
                return ScreenHeight * 0.5f;
            }
        }

        public static float ScreenWidth
        {
            get
            {
                CheckUpdateDimensions();

                return m_ScreenWidth;
            }
        }

        public static float HalfScreenWidth
        {
            get
            {
                return ScreenWidth * 0.5f;
            }
        }
        #endregion Static

        #region Methods

        public static bool IsPointOnScreen(Vector3 point, float edgeBuffer = 0f)
        {
            // The view is taken as centred on the origin and z is ignored. A positive edgeBuffer
            // widens the bounds and a negative one narrows them, and points exactly on an edge
            // count as on screen.
            return !((point.x < -(HalfScreenWidth + edgeBuffer)) ||
                (point.x > HalfScreenWidth + edgeBuffer) ||
                (point.y < -(HalfScreenHeight + edgeBuffer)) ||
                (point.y > HalfScreenHeight + edgeBuffer));
        }

        private static void CheckUpdateDimensions()
        {
            if (m_ScreenWidth < 0f || m_ScreenHeight < 0f)
            {
                UpdateDimensions();
            }
        }

        private static void UpdateDimensions()
        {
            // Height is twice the orthographic size. With size 5 and aspect 16:9, height is 10 and
            // width is about 17.78, so a point at x 9 is off screen unless edgeBuffer exceeds
            // about 0.11.
            m_ScreenHeight = CameraManager.Instance.GUICamera.orthographicSize * 2f;
            m_ScreenWidth = CameraManager.Instance.GUICamera.aspect * m_ScreenHeight;
        }

        #endregion Methods
    }
}
