/*
 * Unity Toggle that also raises the BelnoTra button events and holds a style resource, with a
 * style mask chosen per platform. Unity's event system calls the pointer, submit and select
 * overrides below. Each one runs the base Toggle first and then raises its event only while the
 * toggle is interactable. Awake picks the active mask and hooks the base onValueChanged, which is
 * passed on as ValueChanged until OnDestroy unhooks it. Start then applies the serialized style,
 * and a style set later through Style replaces it and picks the mask again.
 */
#region Using Statements
using TelraTia.BelnoTra.Styles;
using TelraTia.BelnoTra.Utilities;
using TelraTia.Utilities.Attributes;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
#endregion

namespace TelraTia.BelnoTra
{
    /// <summary>
    /// A toggle that raises the BelnoTra button events (so button effects work on it), a plain
    /// ValueChanged event, and takes its style from the view.
    /// </summary>
    public class BUIToggle : Toggle, IBUIButton, IBUIElement, IBUIStylable
    {
        #region Events
        /// <summary>
        /// Each public event only adds to or removes from a private backing event below, so outside
        /// code can subscribe but only this class can raise it.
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

        public event Action<bool> ValueChanged
        {
            add { m_ValueChanged += value; }

            remove { m_ValueChanged -= value; }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Write-only, as IBUIStylable asks; SetStyle ignores a null style.
        /// </summary>
        public BUIStyleResource Style
        {
            set { SetStyle(value); }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Mask used on any platform that has no entry in m_PlatformSpecificStyleMasks.
        /// </summary>
        [SerializeField]
        [Bitmask(typeof(BUIStyleResource.eStyleMask))]
        protected BUIStyleResource.eStyleMask m_DefaultStyleMask = BUIStyleResource.eStyleMask.Default;
        [SerializeField]
        protected PlatformStyleMaskDictionary m_PlatformSpecificStyleMasks = new PlatformStyleMaskDictionary();
        [SerializeField]
        private BUIStyleResource m_Style = null;

        /// <summary>
        /// Mask picked by GetActiveStyleMask, set in Awake and again each time a non-null style is
        /// applied.
        /// </summary>
        protected BUIStyleResource.eStyleMask m_ActiveStyleMask;

        private event Action<IBUIButton> m_Deselected = null;
        private event Action<IBUIButton> m_Pressed = null;
        private event Action<IBUIButton> m_Released = null;
        private event Action<IBUIButton> m_Selected = null;
        private event Action<bool> m_ValueChanged = null;
        #endregion

        #region Methods
        protected override void Awake()
        {
            base.Awake();

            m_ActiveStyleMask = GetActiveStyleMask();
            // Hooked here and removed in OnDestroy, so ValueChanged is raised for each isOn change
            // while the component lives.
            onValueChanged.AddListener(OnValueChanged);
        }

        protected override void Start()
        {
            base.Start();

            // A style assigned in the Inspector is applied once the component starts; a null one
            // leaves the style unset.
            if (m_Style != null)
            {
                SetStyle(m_Style);
            }
        }

        protected override void OnDestroy()
        {
            onValueChanged.RemoveListener(OnValueChanged);

            base.OnDestroy();
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            // The base Toggle flips isOn here, so ValueChanged subscribers see the new value
            // before Released is raised.
            base.OnPointerClick(eventData);

            InvokeIfInteractable(m_Released);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);

            InvokeIfInteractable(m_Pressed);
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            base.OnSubmit(eventData);

            // A submit from keyboard or gamepad counts as a release, the same as a click.
            InvokeIfInteractable(m_Released);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);

            InvokeIfInteractable(m_Selected);
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);

            InvokeIfInteractable(m_Deselected);
        }

        protected virtual void OnValueChanged(bool value)
        {
            if (m_ValueChanged != null)
            {
                m_ValueChanged(value);
            }
        }

        protected virtual void SetStyle(BUIStyleResource style)
        {
            if (style != null)
            {
                m_Style = style;
                m_ActiveStyleMask = GetActiveStyleMask();
            }
        }

        private BUIStyleResource.eStyleMask GetActiveStyleMask()
        {
            BUIStyleResource.eStyleMask mask = m_DefaultStyleMask;
            RuntimePlatform platform = PlatformUtility.GetTargetPlatform();

            // If there is an entry for the current target platform, that mask wins over
            // m_DefaultStyleMask; a null dictionary falls back to the default.
            if (m_PlatformSpecificStyleMasks != null && m_PlatformSpecificStyleMasks.ContainsKey(platform))
            {
                mask = m_PlatformSpecificStyleMasks[platform];
            }

            return mask;
        }

        private void InvokeIfInteractable(Action<IBUIButton> action)
        {
            if (action != null && IsInteractable())
            {
                action(this);
            }
        }
        #endregion
    }
}
