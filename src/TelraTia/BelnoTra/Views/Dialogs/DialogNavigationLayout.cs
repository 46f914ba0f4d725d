 /*
  * Links a dialog's close button into directional navigation. After the button group computes its
  * own links, every button in the group navigates up to the close button, and the close button
  * navigates down to the nearest button in the group.
  */
 using UnityEngine;
 using UnityEngine.UI;
 
 namespace TelraTia.BelnoTra.Views.Dialogs
 {
     public class DialogNavigationLayout : NavigationLayout
     {
         #region Private Fields
 
         [SerializeField] private NavigationGroup m_ButtonNavigationGroup;
         [SerializeField] private Selectable m_CloseButton;
 
         #endregion
 
         #region Public Methods
 
         public override void UpdateNavigationLinks()
         {
             if (m_ButtonNavigationGroup != null)
             {
                 m_ButtonNavigationGroup.UpdateNavigationLinks();
 
                 if (m_CloseButton != null)
                 {
                     SetCloseButtonNavigation();
                     // Runs after the group's own update so the selectOnUp set here replaces
                     // whatever the group assigned; Navigation is a struct, so each modified copy
                     // must be assigned back.
                     foreach (Selectable selectable in m_ButtonNavigationGroup.Selectables)
                     {
                         Navigation navigation = selectable.navigation.Clone();
                         navigation.selectOnUp = m_CloseButton;
                         selectable.navigation = navigation;
                     }
                 }
             }
         }
 
         #endregion
 
         #region Private Methods
 
         private void SetCloseButtonNavigation()
         {
             if (m_ButtonNavigationGroup != null && m_CloseButton != null)
             {
                 Navigation navigation = m_CloseButton.navigation.Clone();
 
                 navigation.mode = Navigation.Mode.Explicit;
                 navigation.selectOnDown = m_CloseButton.FindNearestSelectable(m_ButtonNavigationGroup.Selectables);
 
                 m_CloseButton.navigation = navigation;
             }
         }
 
         #endregion
     }
 }
