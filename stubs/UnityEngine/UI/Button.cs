// Stand-in for UnityEngine.UI.Button (Unity engine, not available here): onClick fires on a left click or a submit while active and interactable.
using System;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// On submit the button also shows the Pressed state until colors.fadeDuration of unscaled time
    /// has passed, then returns to its current selection state, as in Unity.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            DoStateTransition(SelectionState.Pressed, false);
            StartCoroutine(OnFinishSubmit());
        }

        private void Press()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }

        private IEnumerator OnFinishSubmit()
        {
            float end = Time.unscaledTime + colors.fadeDuration;
            while (Time.unscaledTime < end)
            {
                yield return null;
            }
            DoStateTransition(currentSelectionState, false);
        }
    }
}
