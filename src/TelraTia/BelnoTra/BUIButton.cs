/*
 * Extends Unity's Button to report pointer, selection and submit input as four events: Selected,
 * Deselected, Pressed and Released. Each event is raised only while the button is interactable,
 * and background and text colors crossfade on state changes. Released fires once per tap.
 * OnPointerUp raises it when the pointer stayed inside and moved less than the drag threshold,
 * then flags that the following OnPointerClick must skip it; otherwise the click raises it.
 * Background styling depends on a style mask chosen once per target platform, and text colors come
 * from a separate ColorBlock set through ForegroundColors.
 */
#region Using Statements
using TelraTia.BelnoTra.Styles;
using TelraTia.BelnoTra.Utilities;
using TelraTia.Utilities.Attributes;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
#endregion

namespace TelraTia.BelnoTra
{
    [RequireComponent(typeof(SoundButtonEffect))]
    public class BUIButton : Button, IBUIButton, IBUIElement
    {
        #region Events

        /// <summary>
        /// The public events forward to private backing events, so this class can raise them
        /// through SafeInvoke with a null check.
        /// </summary>
        public event Action<IBUIButton> Deselected
        {
            add { m_Deselected += value; }

            remove { m_Deselected -= value; }
        }

        public event Action<IBUIButton> Pressed
        {
            add { m_Pressed += value; }

            remove { m_Pressed -= value; }
        }

        public event Action<IBUIButton> Released
        {
            add { m_Released += value; }

            remove { m_Released -= value; }
        }

        public event Action<IBUIButton> Selected
        {
            add { m_Selected += value; }

            remove { m_Selected -= value; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reading resolves the mask on first access. Later edits to the default or platform masks
        /// are not picked up.
        /// </summary>
        public BUIStyleResource.eStyleMask ActiveStyleMask
        {
            get
            {
                SetActiveStyleMask();

                return m_ActiveStyleMask;
            }
        }

        public BUIText Text
        {
            get { return m_Text; }
        }

        public bool Interactable
        {
            get { return base.interactable; }

            set { SetInteractable(value); }
        }

        public ColorBlock BackgroundColors
        {
            get { return base.colors; }

            set { base.colors = value; }
        }

        /// <summary>
        /// Label colors, independent of BackgroundColors. Assigning them reapplies the normal
        /// colors at once.
        /// </summary>
        public ColorBlock ForegroundColors
        {
            get { return m_TextColors; }

            set { SetForegroundColors(value); }
        }

        #endregion

        #region Fields

        /// <summary>
        /// FormerlySerializedAs keeps values saved under the older field name. This mask is used
        /// when the target platform has no entry in m_PlatformSpecificStyleMasks.
        /// </summary>
        [SerializeField]
        [Bitmask(typeof(BUIStyleResource.eStyleMask))]
        [FormerlySerializedAs("m_StyleMask")]
        protected BUIStyleResource.eStyleMask m_DefaultStyleMask;
        [SerializeField]
        protected PlatformStyleMaskDictionary m_PlatformSpecificStyleMasks = new PlatformStyleMaskDictionary();

        [SerializeField]
        protected Color m_TextColor;

        private BUIStyleResource.eStyleMask m_ActiveStyleMask;
        [SerializeField]
        private BUIStyleResource m_Style = null;

        [SerializeField]
        private BUIText m_Text = null;
        [SerializeField]
        private bool m_IsTextStyled = true;

        /// <summary>
        /// OnPointerUp sets this after raising Released. The OnPointerClick that follows the same
        /// release then clears it instead of raising Released twice.
        /// </summary>
        private bool m_DidPointerUpHandleReleasedAction = false;
        /// <summary>
        /// True after enter, select or submit, and false after exit or deselect. Both Pressed and
        /// the pointer-up Released require it.
        /// </summary>
        private bool m_IsPointerInside = false;
        private bool m_IsStyleMaskInitialized = false;

        private ColorBlock m_TextColors;
        private Vector2 m_PointerDownPosition = Vector2.zero;
        private Vector2 m_PointerUpPosition = Vector2.zero;

        private event Action<IBUIButton> m_Deselected = null;
        private event Action<IBUIButton> m_Pressed = null;
        private event Action<IBUIButton> m_Released = null;
        private event Action<IBUIButton> m_Selected = null;
        #endregion

        #region Methods

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);

            m_IsPointerInside = false;
            InvokeIfInteractable(m_Deselected);

            SetNormalColors();
        }

        /// <summary>
        /// A submit raises Released directly, since there is no pointer up to do it, unless a
        /// native web view is open.
        /// </summary>
        public override void OnSubmit(BaseEventData eventData)
        {
            base.OnSubmit(eventData);

            m_IsPointerInside = true;

            if (IsWebViewOpen() == false)
            {
                InvokeIfInteractable(m_Released);

                SetPressedColors();
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);

            // Unity sends the click after the pointer up of the same release, so a set flag means
            // Released was already raised.
            if (m_DidPointerUpHandleReleasedAction == true)
            {
                m_DidPointerUpHandleReleasedAction = false;
            }
            else if (IsWebViewOpen() == false)
            {
                InvokeIfInteractable(m_Released);

                // Clearing the selection makes the event system send OnDeselect to this button if
                // it was selected, which raises Deselected and resets the colors.
                BUIEventSystem.SetSelectedGameObject(null);
            }
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);

            m_IsPointerInside = true;

            SetHighlightedColors();
            InvokeIfInteractable(m_Selected);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);

            m_IsPointerInside = false;

            SetNormalColors();
            InvokeIfInteractable(m_Deselected);

            BUIEventSystem.SetSelectedGameObject(null);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);

            m_PointerDownPosition = eventData.position;

            // Pressed is raised only when the pointer entered first, but pressed colors are
            // applied either way.
            if (m_IsPointerInside == true)
            {
                InvokeIfInteractable(m_Pressed);
            }

            SetPressedColors();
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);

            m_PointerUpPosition = eventData.position;

            // Example: down at (100, 100) and up at (103, 104) give a distance of 5, which passes
            // a threshold of 20. If the current event system is not a BUIEventSystem the check
            // fails, and OnPointerClick raises Released instead.
            if (m_IsPointerInside == true && IsBelowDragThreshold(m_PointerDownPosition, m_PointerUpPosition) == true && IsWebViewOpen() == false)
            {
                m_DidPointerUpHandleReleasedAction = true;

                InvokeIfInteractable(m_Released);

                BUIEventSystem.SetSelectedGameObject(null);
            }

            m_PointerDownPosition = Vector2.zero;
            m_PointerUpPosition = Vector2.zero;

            SetNormalColors();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);

            m_IsPointerInside = true;

            InvokeIfInteractable(m_Selected);

            SetHighlightedColors();
        }

        protected void SetDisabledColors()
        {
            SetBackgroundColor(base.colors.disabledColor);
            CrossfadeForegroundColor(m_TextColors.disabledColor);
        }

        protected void SetHighlightedColors()
        {
            SetBackgroundColor(base.colors.highlightedColor);
            CrossfadeForegroundColor(m_TextColors.highlightedColor);
        }

        protected void SetNormalColors()
        {
            SetBackgroundColor(base.colors.normalColor);
            CrossfadeForegroundColor(m_TextColors.normalColor);
        }

        protected void SetPressedColors()
        {
            SetBackgroundColor(base.colors.pressedColor);
            CrossfadeForegroundColor(m_TextColors.pressedColor);
        }

        /// <summary>
        /// The label is set to white first because CrossFadeColor tints the canvas renderer, whose
        /// color multiplies the graphic color. With white underneath, the result is exactly the
        /// target. This runs only with a label, styled text and an interactable button.
        /// </summary>
        protected void CrossfadeForegroundColor(Color color)
        {
            if (m_Text != null && m_IsTextStyled == true && interactable == true)
            {
                m_Text.color = Color.white;

                m_Text.CrossFadeColor(color, base.colors.fadeDuration, true, true);
            }
        }

        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            // The base transition runs first, then this button's own colors are applied over it.
            // Any state not listed falls back to normal colors.
            base.DoStateTransition(state, instant);

            switch (state)
            {
                case SelectionState.Disabled:
                    SetDisabledColors();
                    break;

                case SelectionState.Highlighted:
                    SetHighlightedColors();
                    break;

                case SelectionState.Normal:
                    SetNormalColors();
                    break;

                case SelectionState.Pressed:
                    SetPressedColors();
                    break;

                default:
                    SetNormalColors();
                    break;
            }
        }

        private static void SafeInvoke(Action<IBUIButton> action, BUIButton button)
        {
            if (action != null)
            {
                action(button);
            }
        }

        /// <summary>
        /// Selectable.IsInteractable also returns false when a parent CanvasGroup disallows
        /// interaction, so events are suppressed then too.
        /// </summary>
        private void InvokeIfInteractable(Action<IBUIButton> action)
        {
            if (IsInteractable() == true)
            {
                SafeInvoke(action, this);
            }
        }

        /// <summary>
        /// Returns false when the current event system is not a BUIEventSystem, whose threshold is
        /// set from a physical distance.
        /// </summary>
        private bool IsBelowDragThreshold(Vector2 pointerDownPosition, Vector2 pointerUpPosition)
        {
            bool isBelowThreshold = false;

            BUIEventSystem eventSystem = EventSystem.current as BUIEventSystem;

            if (eventSystem != null)
            {
                float distance = Vector2.Distance(pointerDownPosition, pointerUpPosition);
                float threshold = eventSystem.pixelDragThreshold;

                isBelowThreshold = distance < threshold;
            }

            return isBelowThreshold;
        }

        private void SetBackgroundColor(Color color)
        {
            // The background is crossfaded only when a target graphic exists, the active style
            // mask enables background styling and the button is interactable.
            if (targetGraphic != null && BUIStyleResource.ShouldStyleBackground(ActiveStyleMask) == true && interactable == true)
            {
                float duration = base.colors.fadeDuration;

                targetGraphic.CrossFadeColor(color, duration, true, true);
            }
        }

        private void SetInteractable(bool isInteractable)
        {
            // Colors change only on an actual change of state, so repeated assignments don't
            // restart crossfades.
            if (base.interactable != isInteractable)
            {
                base.interactable = isInteractable;

                if (isInteractable == true)
                {
                    SetNormalColors();
                }
                else
                {
                    SetDisabledColors();
                }
            }
        }

        private void SetActiveStyleMask()
        {
            // Resolved once, with the platform entry taking precedence over the default mask.
            if (m_IsStyleMaskInitialized == false)
            {
                RuntimePlatform platform = PlatformUtility.GetTargetPlatform();

                if (m_PlatformSpecificStyleMasks.ContainsKey(platform))
                {
                    m_ActiveStyleMask = m_PlatformSpecificStyleMasks[platform];
                }
                else
                {
                    m_ActiveStyleMask = m_DefaultStyleMask;
                }

                m_IsStyleMaskInitialized = true;
            }
        }

        private void SetForegroundColors(ColorBlock colors)
        {
            m_TextColors = colors;

            SetNormalColors();
        }

        private bool IsWebViewOpen()
        {
            bool isOpen = false;

            // With no web view manager instance, the view counts as closed.
            if (NativeWebViewManager.IsInstanceNull == false)
            {
                isOpen = NativeWebViewManager.Instance.IsWebViewOpen;
            }

            return isOpen;
        }
        #endregion
    }
}
