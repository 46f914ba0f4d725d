/*
 * Base for UI views that apply a style resource to their stylable children and tie canvas touch
 * input and a dedicated event system to the view's lifecycle. The event system is disabled in
 * Awake. It is enabled, together with canvas touch, when the view opens or gains focus, and both
 * are disabled again when focus is lost. On load, a style is resolved from the STYLE flow
 * parameter, then the global BUIStyle singleton, then a default asset, and pushed to every
 * IBUIStylable below the view.
 */
using System.Collections.Generic;
using TelraTia.BelnoTra.Styles;
using UnityEngine;

namespace TelraTia.BelnoTra.Views
{
    public abstract class BUIView : View
    {
        #region Private

        private const string DEBUG_TAG = "BelnoTra";
        private const string DEFAULT_STYLE_RESOURCE_PATH = "UI/Styles/DefaultStyle";
        private const string STYLE_RESOURCE_PATH = "UI/Styles";

        #endregion Private

        #region Serialized Fields

        [SerializeField]
        [Header("Landano UI View")]
        protected BUIStyleResource m_Style;

        [SerializeField]
        private BUICanvas m_Canvas;

        [SerializeField]
        private BUIEventSystem m_EventSystem;
        #endregion Serialized Fields

        /// <summary>
        /// Keys looked up in the view's parameters; STYLE may hold a resource path string or a
        /// BUIStyleResource.
        /// </summary>
        public static class FlowParameterKeys
        {
            public const string STYLE = "STYLE";
        }
        #region Properties
        /// <summary>
        /// This property is write-only: assigning a style restyles the children at once but does
        /// not store it in m_Style.
        /// </summary>
        public BUIStyleResource Style
        {
            set
            {
                SetStyle(value);
            }
        }
        #endregion Properties

        #region MonoBehaviour

        protected override void Awake()
        {
            // Input stays off through base.Awake and until the view opens or gains focus.
            this.SetEventSystemActive(m_EventSystem, false);
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnViewOpened()
        {
            base.OnViewOpened();
            
            this.SetCanvasTouchable(m_Canvas, true);
            this.SetEventSystemActive(m_EventSystem, true);
        }

        public override void OnViewLoaded(Dictionary<string, System.Object> parameters)
        {
            base.OnViewLoaded(parameters);

            // Reads m_Parameters rather than the parameters argument, so it sees whatever is
            // stored there after base.OnViewLoaded.
            var style = GetParameterValue<System.Object>(FlowParameterKeys.STYLE);
            // The result replaces any inspector-assigned m_Style, since ParseStyleResource never
            // consults it.
            m_Style = ParseStyleResource(style);
            if (m_Style != null)
            {
                SetStyle(m_Style);
            }
        }

        protected override void OnFocusGain()
        {
            SetCanvasTouchable(m_Canvas, true);
            this.SetEventSystemActive(m_EventSystem, true);
            
            base.OnFocusGain();
        }

        protected override void OnFocusLost()
        {
            // Touch and input are switched off before base.OnFocusLost runs, mirroring
            // OnFocusGain, which switches them on before its base call.
            SetCanvasTouchable(m_Canvas, false);
            this.SetEventSystemActive(m_EventSystem, false);

            base.OnFocusLost();
        }

        #endregion MonoBehaviour

        #region Methods


        protected T GetParameterValue<T>(string key)
        {
            var value = default(T);
            // A missing key, an empty key or no dictionary gives default(T); a stored value of
            // another type makes the cast throw InvalidCastException.
            if (!string.IsNullOrEmpty(key) && m_Parameters != null && m_Parameters.ContainsKey(key))
            {
                value = (T)m_Parameters[key];
            }

            return value;
        }

        protected void SetStyle(BUIStyleResource style)
        {
            if (style != null)
            {
                var caller = this as IBUIStylable;
                // Passing true includes inactive children, and GetComponentsInChildren also
                // returns stylables on this GameObject itself, hence the check against the view.
                var elements = this.GetComponentsInChildren<IBUIStylable>(true);
                foreach (var element in elements)
                {
                    // If the view is itself stylable, assigning its Style here could call back
                    // into SetStyle through the Style setter.
                    if (element != caller)
                    {
                        element.Style = style;
                    }
                }
            }
        }

        private static BUIStyleResource ParseStyleResource(object value)
        {
            BUIStyleResource resource = null;

            // Check if explicitly specified.
            if (value != null)
            {
                // Strings are treated as Resources paths; an empty string skips loading and falls
                // through to the fallbacks.
                if (value is string)
                {
                    string resourcePath = value as string;
                    if (!string.IsNullOrEmpty(resourcePath))
                    {
                        resource = Resources.Load<BUIStyleResource>(resourcePath);
                        if (resource == null)
                        {
                            Debudge.LogWarningFormat(DEBUG_TAG, "Failed to load BUIResource: \"{0}\".", resourcePath);
                        }
                    }
                }
                else
                {
                    // Any other object is used only if it is a BUIStyleResource; otherwise
                    // resource stays null.
                    resource = value as BUIStyleResource;
                }
            }

            // Otherwise attempt retrieving global style from globally defined singleton.
            if (resource == null && BUIStyle.Instance.Style != null)
            {
                resource = BUIStyle.Instance.Style;
            }

            // Absolute fallback on default style asset.
            if (resource == null)
            {
                // If this asset is missing too, null is returned and OnViewLoaded applies no
                // style.
                resource = Resources.Load<BUIStyleResource>(DEFAULT_STYLE_RESOURCE_PATH);
            }

            return resource;
        }

        private void SetCanvasTouchable(BUICanvas canvas, bool isTouchable)
        {
            if (canvas != null)
            {
                canvas.IsTouchable = isTouchable;
            }
        }

        private void SetEventSystemActive(BUIEventSystem eventSystem, bool isActive)
        {
            if(eventSystem != null)
            {
                // Toggling the whole GameObject also activates or deactivates anything else on
                // that object.
                eventSystem.gameObject.SetActive(isActive);
            }
        }

        #endregion Methods
    }
}
