/*
 * Lays item containers out on a circle around a pivot transform, starting along the controller's
 * up vector and stepping a fixed angle per item. Items that would pass the hidden zone wrap to
 * negative angles and fill containers from the end backward. InitContainers sets the radius, the
 * screen side, the positions and the item indices, then reinitializes the scroll behaviour's
 * bounds and picks the selected item. GetTopIndex and GetBottomIndex read the screen side that
 * InitContainers sets, so they depend on it having run first.
 */
using UnityEngine;

public class CircularScrollItemController : DraggableScrollItemController 
{
	#region Members

	/// <summary>
	/// Cap on the velocity that ScrollTo forwards to the behaviour; for example, a request of 40 is
	/// clamped to 25, and a negative request is clamped to 0.
	/// </summary>
	private const float MAXIMUM_SCROLL_TO_VELOCITY = 25.0f;

	public enum eScreenSide // Indication from which side the scroll comes from. 
	{
		TOP,
		BOTTOM,
		LEFT,
		RIGHT,
	}

	/// <summary>
	/// Largest angle in degrees between the up axis and a container's direction from the pivot
	/// before placement wraps. With 15° spacing, the angles 0 through 135 fit (10 items), and the
	/// 11th item at 150° wraps to -15°.
	/// </summary>
	public float m_HiddenZoneAngle = 135.0f;

	public float m_AngleBetweenItems = 15.0f;

	public float m_MaximumScrollVelocity = 1200.0f;

	/// <summary>
	/// Centre of the circle; the radius is the distance from this controller's position to it.
	/// </summary>
	public Transform m_PivotPoint;

	public bool m_AimContainersToPivot = false; // Whether or not the containers should be aimed at the pivot point.

	/// <summary>
	/// Last computed radius from the socket point to circle origin.
	/// </summary>
	protected float m_Radius;

	/// <summary>
	/// Names the side on which the pivot lies relative to the controller. InitContainers sets it,
	/// and the top/bottom searches use it to choose which world direction counts as the extreme.
	/// </summary>
	private eScreenSide m_ScreenSide; // Side from where the user is swiping.
	#endregion

	#region Properties
	public float Radius { get { return m_Radius; } }

	public bool IsScrollSpinStarted { get; set; }

	public eScreenSide CircleScreenSide { get { return m_ScreenSide; } }
	#endregion

	#region MonoBehavior dependency

	protected override void Awake() 
	{
		base.Awake();

		m_HandleMultipleTouch = true;
		// Replaces the behaviour that base.Awake set up, so scrolling follows the circular layout.
		ScrollBehaviour = new CircularScrollBehaviour(this);
	}

	#endregion

	#region Methods
	
	/// <summary>
	/// Scans containers with positive local y (vertical) or negative local x (horizontal) and keeps
	/// the one furthest toward the pivot side. Index 0 is the starting candidate even if it fails
	/// the filter, so 0 is returned when nothing else qualifies.
	/// </summary>
	public override int GetTopIndex()
	{
		int topIndex = 0;

		if ( IsVertical )
		{
			for ( int i = 1; i < m_ItemContainers.Count; i++ )
			{
				if ( m_ItemContainers[i].transform.localPosition.y > 0.0f )
				{
					if ( m_ScreenSide == eScreenSide.LEFT )
					{
						if ( m_ItemContainers[i].transform.position.x < m_ItemContainers[topIndex].transform.position.x )
						{
							topIndex = i;
						}
					}
					else if ( m_ScreenSide == eScreenSide.RIGHT )
					{
						if ( m_ItemContainers[i].transform.position.x > m_ItemContainers[topIndex].transform.position.x )
						{
							topIndex = i;
						}
					}
				}
			}
		}
		else
		{
			for ( int i = 1; i < m_ItemContainers.Count; i++ )
			{
				if ( m_ItemContainers[i].transform.localPosition.x < 0.0f )
				{
					if ( m_ScreenSide == eScreenSide.BOTTOM )
					{
						if ( m_ItemContainers[i].transform.position.y < m_ItemContainers[topIndex].transform.position.y )
						{
							topIndex = i;
						}
					}
					else if ( m_ScreenSide == eScreenSide.TOP )
					{
						if ( m_ItemContainers[i].transform.position.y > m_ItemContainers[topIndex].transform.position.y )
						{
							topIndex = i;
						}
					}
				}
			}
		}

		return topIndex;
	}

	/// <summary>
	/// Mirror of GetTopIndex over the opposite half: negative local y or positive local x, with the
	/// same pivot-side extreme and the same fallback to 0.
	/// </summary>
	public override int GetBottomIndex()
	{
		int bottomIndex = 0;

		if ( IsVertical )
		{
			for ( int i = 1; i < m_ItemContainers.Count; i++ )
			{
				if ( m_ItemContainers[i].transform.localPosition.y < 0.0f )
				{
					if ( m_ScreenSide == eScreenSide.LEFT )
					{
						if ( m_ItemContainers[i].transform.position.x < m_ItemContainers[bottomIndex].transform.position.x )
						{
							bottomIndex = i;
						}
					}
					else if ( m_ScreenSide == eScreenSide.RIGHT )
					{
						if ( m_ItemContainers[i].transform.position.x > m_ItemContainers[bottomIndex].transform.position.x )
						{
							bottomIndex = i;
						}
					}
				}
			}
		}
		else
		{
			for ( int i = 1; i < m_ItemContainers.Count; i++ )
			{
				if ( m_ItemContainers[i].transform.localPosition.x > 0.0f )
				{
					if ( m_ScreenSide == eScreenSide.BOTTOM )
					{
						if ( m_ItemContainers[i].transform.position.y < m_ItemContainers[bottomIndex].transform.position.y )
						{
							bottomIndex = i;
						}
					}
					else if ( m_ScreenSide == eScreenSide.TOP )
					{
						if ( m_ItemContainers[i].transform.position.y > m_ItemContainers[bottomIndex].transform.position.y )
						{
							bottomIndex = i;
						}
					}
				}
			}
		}
		return bottomIndex;
	}

	public override void ScrollTo( float velocity, int index, bool scrollToClosest = false, bool ignoreCurrentIndex = false )
	{
		// Nothing happens without a behaviour or when CanScrollToIndex rejects the index.
		if ( m_ScrollBehaviour != null && CanScrollToIndex( index ) )
		{
			m_ScrollBehaviour.ScrollTo( Mathf.Clamp( velocity, 0.0f, MAXIMUM_SCROLL_TO_VELOCITY ), index, scrollToClosest );
		}
	}

	public override void FindSelectedComponent()
	{
		// The previous index is kept so that observers and sounds fire only when the selection
		// actually changes.
		int savedIndex = m_SelectedIndex;

		if( m_SelectedIndex == -1 )
		{
			m_SelectedIndex = 0;
		}

		GameObject currentComponent = null;
		float currentDistance = float.MaxValue;
		float distance = float.MaxValue;
		int bestComponent = -1;

		for( int i = 0 ; i < m_ItemContainers.Count ; ++i )
		{
			currentComponent = m_ItemContainers[i];
			if( currentComponent != null )
			{
				// Angle from 0 to 180° between the pivot-to-container direction and the up axis.
				// The container laid out at 0° scores 0, and its neighbours score 15 with the
				// default spacing.
				distance = Vector3.Angle( m_ItemContainers[i].transform.position - m_PivotPoint.transform.position, GetStartingAngle() );

				if( distance < currentDistance )
				{
					currentDistance = distance;
					bestComponent = i;
				}
			}
		}

		if( bestComponent != -1 )
		{
			m_SelectedIndex = bestComponent;

			if( savedIndex != m_SelectedIndex && m_SelectedIndex >= 0 )
			{
				NotifyObservers( eNotifyState.ITEM_SELECTED );
				// No sound when the previous index was -1, so the first selection after
				// InitContainers (which resets it to -1) is silent.
				if (m_SFXSelectionItems.Count > 0 && savedIndex >= 0)
				{
					int selectionSFX = Random.Range(0, m_SFXSelectionItems.Count);
					AudioManager.Instance.PlaySFX(m_SFXSelectionItems[selectionSFX]);
				}
			}
		}
	}

	/// <summary>
	/// Returns a direction, not an angle; it is the reference axis for both layout and selection.
	/// </summary>
	public Vector3 GetStartingAngle()
	{
		return transform.up;
	}

	public override void InitContainers( int startItemIndex = 0, bool isSnapping = false )
	{
		EnableItemContainers( true );

		if( m_ScrollData != null && m_ScrollData.m_ComponentList.Count > 0 )
		{
			// Recomputed on every layout, so moving the pivot or the controller takes effect on
			// the next InitContainers call.
			m_Radius = ( m_PivotPoint.position - transform.position ).magnitude;
			m_SelectedIndex = -1;
			
			Vector3 currentPosition = Vector3.zero;
			float angle = 0.0f;
			Vector3 originAxe = Vector3.zero;
			bool turnedOver = false;
			int containerIndex = 0;
			int scrollIndex = 0;
			
			if ( IsVertical ) 
			{
				// Positions are compared in the pivot parent's space. A controller to the right of
				// the pivot gives LEFT, and one above it (horizontal case) gives BOTTOM.
				if ( (m_PivotPoint.parent.InverseTransformPoint(transform.position) - m_PivotPoint.localPosition).x > 0.0f )
				{
					m_ScreenSide = eScreenSide.LEFT;
				}
				else
				{
					m_ScreenSide = eScreenSide.RIGHT;
				}
			}
			else
			{
				if ( (m_PivotPoint.parent.InverseTransformPoint(transform.position) - m_PivotPoint.localPosition).y > 0.0f )
				{
					m_ScreenSide = eScreenSide.BOTTOM;
				}
				else
				{
					m_ScreenSide = eScreenSide.TOP;
				}
			}

			originAxe = GetStartingAngle();

			int itemIndex = 0;
			for ( int i = 0; i < m_ItemContainers.Count; i++ )
			{
				// Set the reference to the item.
				itemIndex = ( startItemIndex + i ) % m_ScrollData.m_ComponentList.Count;

				// Before wrapping, container i shows item (start + i) mod count. For example,
				// start 3 with 5 items gives items 3, 4, 0, 1 and so on.
				if( !turnedOver )
				{
					containerIndex = i;
					scrollIndex = itemIndex;
				}
				// Compute the position and set it to the transform of the container.
				currentPosition = m_PivotPoint.position + Quaternion.Euler( 0.0f, 0.0f, angle ) * originAxe * m_Radius;
				
				// Vector3.Angle ignores sign, so the same limit applies to angles on both sides of
				// the up axis.
				if ( Mathf.Abs(Vector3.Angle(currentPosition - m_PivotPoint.position, originAxe)) > m_HiddenZoneAngle )
				{
					// Turning around the circle !
					if( !turnedOver )
					{
						// First crossing: switch to the last container and the item just before
						// the start item, at -spacing. With 20 containers, start 0 and 8 items,
						// container 19 gets item 7 at -15°.
						containerIndex = m_ItemContainers.Count - 1;
						scrollIndex = ( startItemIndex + m_ScrollData.m_ComponentList.Count - 1 ) % m_ScrollData.m_ComponentList.Count;

						turnedOver = true;
						angle = - m_AngleBetweenItems;
						currentPosition = m_PivotPoint.position + Quaternion.Euler( 0.0f, 0.0f, angle ) * originAxe * m_Radius;
					}
					else
					{
						// Second crossing: both sides are full, so the container count is adjusted
						// to the i containers placed so far and the whole layout restarts; the
						// return stops this pass from writing further.
						AdjustNbItemContainer(i);
						InitContainers(startItemIndex, isSnapping);
						return;
					}
				}

				m_ItemContainers[containerIndex].transform.position = currentPosition;
				// Stored as the container's rest position; its scroll-axis component is refreshed
				// again after the behaviour is reinitialized.
				m_ScrollItemContainersOffset[containerIndex] = m_ItemContainers[containerIndex].transform.position;
				
				if( turnedOver )
				{
					angle -= m_AngleBetweenItems;
				}
				else
				{
					angle += m_AngleBetweenItems;
				}
				
				m_ScrollItemReferenceIndex[containerIndex] = scrollIndex;
				
				// Force update the content of the current container.				
				UpdateContainerImage( containerIndex );

				// Compute the orientation of the container.
				if( m_AimContainersToPivot )
				{
					// The container is rotated about z to aim along its direction from the pivot.
					// The item inside is reset to zero local rotation so that only
					// the container tilts.
					Vector3 direction = ( m_ItemContainers[containerIndex].transform.position - m_PivotPoint.transform.position ).normalized;
					float r = Mathf.Atan2( direction.y, direction.x ) * Mathf.Rad2Deg - 90.0f;
					ItemContainer container = m_ItemContainers[ containerIndex ].GetComponent<ItemContainer>();
					m_ItemContainers[ containerIndex ].transform.rotation = Quaternion.Euler( new Vector3( 0.0f, 0.0f, r ) );
					if( container != null && container.Item != null )
					{
						container.Item.transform.localRotation = Quaternion.Euler( Vector3.zero );
					}
				}

				if( turnedOver )
				{
					containerIndex--;
				}
				else
				{
					containerIndex++;
				}
				// Overwritten on the next pass until wrapping; after wrapping, it walks backward
				// through the item list.
				scrollIndex = ( scrollIndex - 1 + m_ScrollData.m_ComponentList.Count ) % m_ScrollData.m_ComponentList.Count;
			}
			
			// Update the behavior bounds !
			if( m_ScrollBehaviour != null )
			{
				// Runs only after every container is placed, so the bounds reflect the final
				// layout.
				m_ScrollBehaviour.Initialize( this );
				m_ScrollBehaviour.ResetBounds();
			}
			
			// Set the offset axis of containers
			for ( int i = 0; i < m_ItemContainers.Count; i++ )
			{
				// Copies the final scroll-axis coordinate into the offsets, keeping the other axis
				// from the placement step.
				if ( m_ItemContainers[i] != null )
				{
					if ( IsVertical )
					{
						m_ScrollItemContainersOffset[i].y = m_ItemContainers[i].transform.position.y;
					}
					else
					{
						m_ScrollItemContainersOffset[i].x = m_ItemContainers[i].transform.position.x;
					}
				}
			}

			// Selection and scrollability are computed last, from the final positions.
			FindSelectedComponent();
			DetectIsScrollable();
		}
	}
	#endregion
}
