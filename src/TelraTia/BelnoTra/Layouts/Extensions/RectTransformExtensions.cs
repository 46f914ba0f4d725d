/*
 * Sets a RectTransform's width and height to a given size while keeping its anchors, and does
 * nothing when the transform is null.
 */
using UnityEngine;

namespace TelraTia.BelnoTra.Layouts.Extensions
{
    public static class RectTransformExtensions
    {
        public static void SetSize(this RectTransform rectTransform, Vector2 size)
        {
            if (rectTransform != null)
            {
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
            }
        }
    }
}
