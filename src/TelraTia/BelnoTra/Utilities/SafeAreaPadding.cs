/*
 * Pulls this object's RectTransform anchors inward by the screen's normalized safe-area insets,
 * once in Awake, so the content stays clear of the screen edges those insets describe.
 */
using Landano.Hardware;
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.BelnoTra.Utilities
{
    public class SafeAreaPadding : MonoBehaviour
    {
        private RectTransform m_RectTransform;

        private void Awake()
        {
            m_RectTransform = GetComponent<RectTransform>();
            ApplyPadding(m_RectTransform);
        }

        private static void ApplyPadding(RectTransform rectTransform)
        {
            if (rectTransform != null)
            {
                var safePadding = GetSafePaddingRatio();

                var anchorMax = rectTransform.anchorMax;
                // The same inset comes off both sides of each axis: anchors (0, 0)-(1, 1) with
                // insets (0.05, 0.02) become (0.05, 0.02)-(0.95, 0.98).
                anchorMax.x -= safePadding.x;
                anchorMax.y -= safePadding.y;

                var anchorMin = rectTransform.anchorMin;
                anchorMin.x += safePadding.x;
                anchorMin.y += safePadding.y;

                rectTransform.anchorMax = anchorMax;
                rectTransform.anchorMin = anchorMin;
            }
        }

        private static Vector2 GetSafePaddingRatio()
        {
            return ScreenSafeArea.NormalizedSymmetricInsets;
        }
    }
}
