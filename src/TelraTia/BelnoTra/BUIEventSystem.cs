/*
 * An EventSystem whose drag threshold is a physical distance. Start converts the inch setting to
 * pixels with the screen's dpi, so a drag needs the same finger travel at any density. The static
 * SetSelectedGameObject does nothing when no event system is current.
 */
#region Using Statements
using TelraTia.BelnoTra.Interpolation;
using UnityEngine;
using UnityEngine.EventSystems;
#endregion

namespace TelraTia.BelnoTra
{
    public class BUIEventSystem : EventSystem
    {
        #region Methods
        public static void SetSelectedGameObject(GameObject selected)
        {
            if (current != null)
            {
                current.SetSelectedGameObject(selected);
            }
        }
        #endregion

        #region Fields
        [SerializeField]
        private Canvas m_Canvas = null;
        [SerializeField]
        private float m_ThresholdInches = 0.50f;
        #endregion

        #region Methods
        protected override void Start()
        {
            base.Start();

            SetPhysicalDragThreshold(m_Canvas, m_ThresholdInches);
        }

        private static int InchesToPixels(float orthographicSize, float inches)
        {
            // The result equals inches times dpi, truncated: 0.5 inch at 326 dpi gives 163 pixels.
            float height = Screen.height / Screen.dpi;
            float scalarUnitsToInches = inches / height;
            float scalarUnits = scalarUnitsToInches * Screen.height;
            int pixels = (int)scalarUnits;

            return pixels;
        }

        private void SetPhysicalDragThreshold(Canvas canvas, float thresholdInches)
        {
            if (canvas != null)
            {
                Camera camera = canvas.worldCamera;

                // Without a canvas, or a camera on it, the default pixel threshold stays.
                if (camera != null)
                {
                    pixelDragThreshold = InchesToPixels(camera.orthographicSize, thresholdInches);
                }
            }
        }
        #endregion
    }
}
