/*
 * Connects the age gate screen's buttons to plain C# events and offers setters that show, hide or
 * write its parts, skipping any inspector reference left unassigned. On enable, each keypad, OK,
 * reset and close button is subscribed and the button and its delegate are recorded in
 * m_KeyHandlers. On disable, that list is walked to unsubscribe and then emptied, so handlers
 * never pile up over enable cycles. Keypad buttons report their position in their array as text,
 * so number and shape keys share ButtonReleased.
 */
namespace TelraTia.AgeGates.UI
{
    using System;
    using System.Collections.Generic;
    using TelraTia.BelnoTra;
    using UnityEngine;

    /// <summary>
    /// The age gate's screen: a number keypad (button i types "i"), a shape keypad for the shape
    /// challenge (shape button i types "i"), OK and reset keys, the title, challenge and input
    /// texts, the close buttons and the leaving-the-app note.
    /// </summary>
    public class AgeGateViewUI : MonoBehaviour, IAgeGateViewUI, IAgeGateKeypad, IAgeGateLabels
    {
        // ----------------------------------------------
        // Events
        // ----------------------------------------------
        public event Action CloseButtonAction;
        /// <summary>
        /// Raised with the pressed key's index as text, for example "2" for the third number or
        /// shape button.
        /// </summary>
        public event Action<string> ButtonReleased;
        public event Action OKButtonReleased;
        public event Action ResetInputButtonReleased;

        // ----------------------------------------------
        // Inspector variables
        // ----------------------------------------------
        [Header("Keypad")]
        [SerializeField]
        private GameObject m_NumberKeypad;
        [SerializeField]
        private BUIButton[] m_NumberButtons = new BUIButton[0];
        [SerializeField]
        private GameObject m_ShapeKeypad;
        [SerializeField]
        private BUIButton[] m_ShapeButtons = new BUIButton[0];
        /// <summary>
        /// Entry i names shape button i, since the shape challenge compares tapped indices with
        /// indices into this list. The order must therefore match m_ShapeButtons.
        /// </summary>
        [SerializeField]
        private string[] m_ShapeNames = new string[] { "CIRCLE", "SQUARE", "TRIANGLE", "STAR" };
        [SerializeField]
        private BUIButton m_OkButton;
        [SerializeField]
        private BUIButton m_ResetInputButton;

        [Header("Labels")]
        [SerializeField]
        private BUIText m_TitleText;
        [SerializeField]
        private BUIText m_ChallengePromptText;
        [SerializeField]
        private BUIText m_UserInputText;

        [Header("Frame")]
        [SerializeField]
        private GameObject m_TitleContainer;
        [SerializeField]
        private GameObject m_ChallengeMessageContainer;
        [SerializeField]
        private GameObject m_LeavingAppDisclaimer;
        [SerializeField]
        private BUIButton m_CloseButton;
        [SerializeField]
        private BUIButton m_FullScreenCloseButton;

        // ----------------------------------------------
        // Member variables
        // ----------------------------------------------
        private readonly List<KeyValuePair<BUIButton, Action<IBUIButton>>> m_KeyHandlers = new List<KeyValuePair<BUIButton, Action<IBUIButton>>>();

        // ----------------------------------------------
        // Properties
        // ----------------------------------------------
        public bool ShowChallengeMessage { set { SetActive(m_ChallengeMessageContainer, value); } }
        public bool ShowCloseButton { set { SetActive(m_CloseButton, value); } }
        public bool ShowTitle { set { SetActive(m_TitleContainer, value); } }
        /// <summary>
        /// Setting false deactivates the full-screen close button's whole GameObject.
        /// </summary>
        public bool FullScreenCloseButtonEnabled { set { SetActive(m_FullScreenCloseButton, value); } }
        public bool ShowLeavingAppDisclaimer { set { SetActive(m_LeavingAppDisclaimer, value); } }

        public bool EnableOkButton { set { SetActive(m_OkButton, value); } }
        public bool EnableResetInputButton { set { SetActive(m_ResetInputButton, value); } }
        /// <summary>
        /// Reaches only buttons recorded while enabled, and never the two close buttons.
        /// </summary>
        public bool IsInteractable { set { SetInteractable(value); } }

        public string UserInput { set { SetText(m_UserInputText, value); } }
        public string ChallengePrompt { set { SetText(m_ChallengePromptText, value); } }
        public string Title { set { SetText(m_TitleText, value); } }

        /// <summary>
        /// Returns the serialized array itself. The shape challenge uses its own default names when
        /// this is null or empty.
        /// </summary>
        public IList<string> ShapeNames
        {
            get { return m_ShapeNames; }
        }

        // ----------------------------------------------
        // MonoBehaviour methods
        // ----------------------------------------------
        private void OnEnable()
        {
            // Number and shape keys are numbered separately, so number button i and shape button i
            // both send "i".
            RegisterKeys(m_NumberButtons);
            RegisterKeys(m_ShapeButtons);
            Register(m_OkButton, OnOkButtonReleased);
            Register(m_ResetInputButton, OnResetInputButtonReleased);
            Register(m_CloseButton, OnCloseButtonReleased);
            // Both close buttons share one handler, so either one raises CloseButtonAction.
            Register(m_FullScreenCloseButton, OnCloseButtonReleased);
        }

        private void OnDisable()
        {
            // Each keypad handler is a new lambda that could not be rebuilt to match, so
            // unsubscribing uses the recorded delegate.
            foreach (var handler in m_KeyHandlers)
            {
                if (handler.Key != null)
                {
                    handler.Key.Released -= handler.Value;
                }
            }

            // Cleared so the next OnEnable starts from an empty list rather than adding duplicate
            // entries.
            m_KeyHandlers.Clear();
        }

        // ----------------------------------------------
        // Public methods
        // ----------------------------------------------
        /// <summary>
        /// Shows the shape keypad in place of the number keypad, or the other way round.
        /// </summary>
        public void SetShapeKeypadActive(bool isActive)
        {
            // Exactly one keypad is visible after this call, because the number keypad always
            // receives the opposite state.
            SetActive(m_ShapeKeypad, isActive);
            SetActive(m_NumberKeypad, !isActive);
        }

        // ----------------------------------------------
        // Private methods
        // ----------------------------------------------
        private static void SetActive(GameObject target, bool isActive)
        {
            if (target != null)
            {
                target.SetActive(isActive);
            }
        }

        /// <summary>
        /// Deactivates the component's whole GameObject, so hiding a button also hides its
        /// children.
        /// </summary>
        private static void SetActive(Component target, bool isActive)
        {
            if (target != null)
            {
                target.gameObject.SetActive(isActive);
            }
        }

        private static void SetText(BUIText text, string value)
        {
            if (text != null)
            {
                text.Value = value;
            }
        }

        /// <summary>
        /// A null button is neither subscribed nor recorded, so SetInteractable skips it as well.
        /// </summary>
        private void Register(BUIButton button, Action<IBUIButton> handler)
        {
            if (button != null)
            {
                button.Released += handler;
                m_KeyHandlers.Add(new KeyValuePair<BUIButton, Action<IBUIButton>>(button, handler));
            }
        }

        private void RegisterKeys(BUIButton[] buttons)
        {
            if (buttons != null)
            {
                for (int i = 0; i < buttons.Length; ++i)
                {
                    // Copied into a local on each pass so each lambda keeps its own index. A
                    // captured loop variable would give every key the final count.
                    string value = i.ToString();
                    Register(buttons[i], (button) => OnKeyReleased(value));
                }
            }
        }

        private void SetInteractable(bool isInteractable)
        {
            foreach (var handler in m_KeyHandlers)
            {
                // Close buttons are left alone so the user can still leave while the keys are
                // locked.
                if (handler.Key != null && handler.Key != m_CloseButton && handler.Key != m_FullScreenCloseButton)
                {
                    handler.Key.Interactable = isInteractable;
                }
            }
        }

        private void OnKeyReleased(string value)
        {
            // With no subscriber the key press is dropped.
            if (ButtonReleased != null)
            {
                ButtonReleased(value);
            }
        }

        private void OnOkButtonReleased(IBUIButton button)
        {
            if (OKButtonReleased != null)
            {
                OKButtonReleased();
            }
        }

        private void OnResetInputButtonReleased(IBUIButton button)
        {
            if (ResetInputButtonReleased != null)
            {
                ResetInputButtonReleased();
            }
        }

        private void OnCloseButtonReleased(IBUIButton button)
        {
            if (CloseButtonAction != null)
            {
                CloseButtonAction();
            }
        }
    }
}
