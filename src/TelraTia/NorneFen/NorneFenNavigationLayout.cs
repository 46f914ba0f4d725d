/*
 * Wires directional UI navigation across a vertical stack of groups. UpdateNavigationLinks first
 * rebuilds the list of groups whose GameObjects are active and lets each group link its own
 * selectables. It then fills only the links still unset: up and down go to the nearest selectable
 * in the neighbouring active group, and left and right go to two fixed selectables. Initialize
 * subscribes to every child expandable element so that opening or closing one reruns the whole
 * update, and OnDestroy removes those subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TelraTia.BelnoTra;
using TelraTia.BelnoTra.Utilities;

namespace TelraTia.NorneFen
{
	public class NorneFenNavigationLayout : NavigationLayout
	{
		private const string NAV_GROUP_TOOLTIP = "Order in this list governs which groups will be connected. Neighbors in this list will be linked.";

		[Tooltip(NAV_GROUP_TOOLTIP)]
		[SerializeField]
		private NavigationGroup[] m_NavigationGroups;

		/// <summary>
		/// Shared target for every unset left link in every active group.
		/// </summary>
		[SerializeField]
		private Selectable m_LeftNavigationSelectable;

		[SerializeField]
		private Selectable m_RightNavigationSelectable;

		//------------------ CUSTOM EVENTS ----------------//
		//--------------------- METHODS -------------------//

		private List<NavigationGroup> m_ActiveNavigationGroups = new List<NavigationGroup>();
		private BUIExpandableLayoutElement[] m_ExpandleElements;

		protected override void OnDestroy()
		{
			base.OnDestroy();
			ClearExpandableElements();
		}

		public override void Initialize(CanvasElementEvents canvasElementEvents)
		{
			base.Initialize(canvasElementEvents);
			SetupExpandableElements();
		}

		public override void UpdateNavigationLinks()
		{
			UpdateActiveNavigationGroups();

			// Groups link their own selectables first, so the cross-group pass below only fills
			// links they left null.
			m_ActiveNavigationGroups.ForEach(group => group.UpdateNavigationLinks());

			UpdateGroupNavigationLinks();
		}

		public void UpdateActiveNavigationGroups()
		{
			// Nav Groups
			m_ActiveNavigationGroups.Clear();

			if (m_NavigationGroups != null)
			{
				for (int i = 0; i < m_NavigationGroups.Length; i++)
				{
					// Uses activeSelf, so a group that is enabled under an inactive parent still
					// counts. Example: groups A, B (inactive) and C give the active list A, C, and
					// C's up links then point into A.
					if (m_NavigationGroups[i].gameObject.activeSelf)
					{
						m_ActiveNavigationGroups.Add(m_NavigationGroups[i]);
					}
				}
			}
		}

		public void UpdateGroupNavigationLinks()
		{
			for (int i = 0; i < m_ActiveNavigationGroups.Count; i++)
			{
				NavigationGroup group = m_ActiveNavigationGroups[i];
				IEnumerable<Selectable> selectables = group.Selectables;

				foreach (Selectable selectable in selectables)
				{
					Navigation navigation = selectable.navigation.Clone();

					// In this pass the first active group gets no up link and the last active
					// group gets no down link.
					if (i > 0)
					{
						NavigationGroup previousGroup = m_ActiveNavigationGroups[i - 1];

						if (navigation.selectOnUp == null)
							navigation.selectOnUp = selectable.FindNearestSelectable(previousGroup.Selectables);
					}

					if (i < m_ActiveNavigationGroups.Count - 1)
					{
						NavigationGroup nextGroup = m_ActiveNavigationGroups[i + 1];

						if (navigation.selectOnDown == null)
							navigation.selectOnDown = selectable.FindNearestSelectable(nextGroup.Selectables);
					}

					if (navigation.selectOnLeft == null)
						navigation.selectOnLeft = m_LeftNavigationSelectable;

					if (navigation.selectOnRight == null)
						navigation.selectOnRight = m_RightNavigationSelectable;

					// The edited copy only takes effect once it is assigned back to the
					// selectable.
					selectable.navigation = navigation;
				}
			}
		}

		private void SetupExpandableElements()
		{
			m_ExpandleElements = GetComponentsInChildren<BUIExpandableLayoutElement>();

			if (m_ExpandleElements != null)
			{
				for (int i = 0; i < m_ExpandleElements.Length; i++)
				{
					// Expanding or collapsing changes which selectables are laid out and where, so
					// links are rebuilt on both events.
					m_ExpandleElements[i].Opened += UpdateNavigationLinks;
					m_ExpandleElements[i].Closed += UpdateNavigationLinks;
				}
			}
		}

		private void ClearExpandableElements()
		{
			if (m_ExpandleElements != null)
			{
				for (int i = 0; i < m_ExpandleElements.Length; i++)
				{
					m_ExpandleElements[i].Opened -= UpdateNavigationLinks;
					m_ExpandleElements[i].Closed -= UpdateNavigationLinks;
				}
			}
		}
	}
}
