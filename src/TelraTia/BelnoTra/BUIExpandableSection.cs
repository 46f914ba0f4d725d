/*
 * Opens and closes an expandable layout element when its header button is released, and records
 * the state in m_IsOpen. With m_CloseSiblingsOnOpen set, Open first closes every other section
 * found on the parent's children, giving accordion behaviour. A section with no expandable
 * assigned never opens and reports closed.
 */
#region Using Statements
using System.Collections.Generic;
using UnityEngine;
#endregion

namespace TelraTia.BelnoTra
{
    /// <summary>
    /// A section with a header button that opens and closes its expandable part. Sections that
    /// share a parent act as an accordion: opening one closes the others that are open.
    /// </summary>
    public class BUIExpandableSection : MonoBehaviour, IBUIElement
    {
        #region Properties
        public bool IsOpen
        {
            // Reports closed whenever no expandable part is assigned.
            get { return m_Expandable != null && m_IsOpen; }
        }
        #endregion

        #region Fields
        [Header("Expandable Section")]
        [SerializeField]
        private BUIButton m_HeaderButton = null;
        [SerializeField]
        private BUIExpandableLayoutElement m_Expandable = null;
        [SerializeField]
        private bool m_CloseSiblingsOnOpen = true;

        private bool m_IsOpen = false;
        #endregion

        #region Methods
        protected virtual void OnEnable()
        {
            if (m_HeaderButton != null)
            {
                // Subscribed only while enabled, so a disabled section ignores header presses.
                m_HeaderButton.Released += OnHeaderButtonReleased;
            }
        }

        protected virtual void OnDisable()
        {
            if (m_HeaderButton != null)
            {
                m_HeaderButton.Released -= OnHeaderButtonReleased;
            }
        }

        public void Open()
        {
            // Opening an already open section does nothing, so its siblings are not closed again.
            if (m_Expandable != null && !m_IsOpen)
            {
                if (m_CloseSiblingsOnOpen)
                {
                    // Siblings are closed before this section opens.
                    CloseSiblings();
                }

                m_IsOpen = true;
                m_Expandable.Open();
            }
        }

        public void Close()
        {
            if (m_Expandable != null && m_IsOpen)
            {
                m_IsOpen = false;
                m_Expandable.Close();
            }
        }

        public void Toggle()
        {
            // On a section without an expandable, Toggle calls Open, which does nothing.
            if (m_IsOpen)
            {
                Close();
            }
            else
            {
                Open();
            }
        }

        private void CloseSiblings()
        {
            if (transform.parent != null)
            {
                var sections = new List<BUIExpandableSection>();
                // Every child of the parent is searched, including this section's own GameObject,
                // which may carry more than one section.
                foreach (Transform sibling in transform.parent)
                {
                    sections.AddRange(sibling.GetComponents<BUIExpandableSection>());
                }

                foreach (BUIExpandableSection section in sections)
                {
                    // Skips itself so it is not closed while opening. Other sections on the same
                    // GameObject are still closed.
                    if (section != this)
                    {
                        section.Close();
                    }
                }
            }
        }

        private void OnHeaderButtonReleased(IBUIButton button)
        {
            Toggle();
        }
        #endregion
    }
}
