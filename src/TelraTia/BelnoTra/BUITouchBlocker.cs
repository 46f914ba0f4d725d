/*
 * Sizes the BoxCollider that this TouchBlocker requires to the RectTransform's rect, once, in
 * Awake; later layout changes do not resize it.
 */
using UnityEngine;

namespace TelraTia.BelnoTra {
    [RequireComponent(typeof(BoxCollider))]
    [RequireComponent(typeof(RectTransform))]
    public class BUITouchBlocker : TouchBlocker {

        #region Lifecycle

        private void Awake() {
            var rectTransform = GetComponent<RectTransform>();
            var boxCollider = GetComponent<BoxCollider>();
            MatchSize(boxCollider: boxCollider, rectTransform: rectTransform);
        }

        #endregion

        #region Methods

        private static void MatchSize(BoxCollider boxCollider, RectTransform rectTransform) {
            if (boxCollider != null && rectTransform != null) {
                // The Vector2 size converts to a Vector3 with z set to 0, so a 200 by 50 rect
                // gives a collider of (200, 50, 0).
                boxCollider.size = rectTransform.rect.size;
            }
        }

        #endregion
    }
}
