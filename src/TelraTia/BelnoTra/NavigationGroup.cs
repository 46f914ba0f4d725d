/*
 * Caches every Selectable under this object and can rewrite their navigation as explicit up, down,
 * left and right links. Awake fills the cache once. UpdateNavigationLinks refreshes the cache
 * before rebuilding, so the links reflect the hierarchy as it is at that call.
 * SelectableExtensions picks each neighbour, searching the same cached array.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.BelnoTra
{
    public class NavigationGroup : MonoBehaviour
    {
        private Selectable[] m_Selectables;

        public Selectable[] Selectables { get { return m_Selectables; } }

        private void Awake()
        {
            UpdateChildSelectables();
        }

        public void UpdateChildSelectables()
        {
            // The true argument includes inactive children, so hidden Selectables are also in the
            // array handed to the neighbour searches.
            m_Selectables = GetComponentsInChildren<Selectable>(true);
        }

        public void UpdateNavigationLinks()
        {
            UpdateChildSelectables();

            if(m_Selectables != null)
            {
                for(int i = 0; i < m_Selectables.Length; ++i)
                {
                    // Selectables set to Navigation.Mode.None are skipped and keep that mode; any
                    // other mode, including Automatic, is replaced with Explicit.
                    if(m_Selectables[i].navigation.mode != Navigation.Mode.None)
                    {
                        var selectable = m_Selectables[i];

                        // A fresh struct is built rather than editing the old one, so only mode
                        // and the four neighbour links are carried into the assigned navigation.
                        var newNavigation = new Navigation();
                        newNavigation.mode = Navigation.Mode.Explicit;
                        newNavigation.selectOnUp = SelectableExtensions.FindSelectableOnUp(selectable, m_Selectables);
                        newNavigation.selectOnDown = SelectableExtensions.FindSelectableOnDown(selectable, m_Selectables);
                        newNavigation.selectOnLeft = SelectableExtensions.FindSelectableOnLeft(selectable, m_Selectables);
                        newNavigation.selectOnRight = SelectableExtensions.FindSelectableOnRight(selectable, m_Selectables);

                        selectable.navigation = newNavigation;
                    }
                }
            }
        }
    }
}
