/*
 * Keeps an observed Subject inside a PolygonCollider2D. Whenever a notification arrives, a target
 * outside the polygon is moved to the nearest point on the polygon's edges and keeps its own z.
 * The static helpers project a point onto a segment in world space and clamp without regard to
 * limit order.
 */
using UnityEngine;

public class ContainInPolygon : Observer {

  #region Inspector Variables
  public PolygonCollider2D m_Collider = null;
  public Subject m_Target = null;
  #endregion

  #region MonoBehavior Functions
  protected override void Start() 
  {
    base.Start();
    SetTarget( m_Target );
  }
  #endregion

  #region Own Functions
  /// <summary>
  /// A null argument leaves the current target in place.
  /// </summary>
  public void SetTarget( Subject target )
  {
    if ( target != null ) {
      target.RegisterObserver( this );
      m_Target = target;
    }
  }

  public override void OnNotify( ISubject subject, object args ) {
    base.OnNotify( subject, args );

    if ( m_Target != null ) {
      ContainTarget();
    }
  }

  void ContainTarget() {
    // OverlapPoint uses world space, so a target already inside stays exactly where it is.
    if ( m_Collider.OverlapPoint( m_Target.transform.position ) ) {
      return;
    }
    else {
      Vector2 nearestPointOnClosestSegment = Vector2.zero;
      float closestDistance = 0.0f;
      Vector2 pointToSnap = m_Target.transform.position;
      // Edges are taken in world space, and the last point links back to the first. The nearest
      // projection wins, and i == 0 seeds the minimum.
      for ( int i = 0; i < m_Collider.points.Length; ++i ) {
        Vector2 startPoint = m_Collider.transform.TransformPoint( m_Collider.points[i] );
        Vector2 endPoint = ( i == m_Collider.points.Length - 1 ) ? m_Collider.transform.TransformPoint( m_Collider.points[0] ) : m_Collider.transform.TransformPoint( m_Collider.points[i+1] );
        pointToSnap = ProjectPointOnSegment( m_Target.transform.position, startPoint, endPoint );
        float distance = Vector2.Distance( m_Target.transform.position, pointToSnap );
        if ( i == 0 || distance < closestDistance ) {
          closestDistance = distance;
          nearestPointOnClosestSegment = pointToSnap;
        }
      }
      Vector3 finalPosition = nearestPointOnClosestSegment;
      finalPosition.z = m_Target.transform.position.z;
      m_Target.transform.position = finalPosition;
    }
  }

  /// <summary>
  /// Drops a perpendicular onto the segment's line and clamps it to the segment's extent. For
  /// segment (0,0)-(2,2) and point (2,0): m1 = 1, b1 = 0, m2 = -1, b2 = 2, so x = 2/2 = 1, which
  /// gives (1,1).
  /// </summary>
  public static Vector2 ProjectPointOnSegment( Vector2 pointToSnap, Vector2 segmentStart, Vector2 segmentEnd ) {
    if ( segmentEnd.y == segmentStart.y ) {
      // We don't even have to calculate slope or an intercept because we already know that line is horizontal
      pointToSnap.x = IgnoreMinMaxOrderClamp( pointToSnap.x, segmentStart.x, segmentEnd.x );
      // Horizontal and vertical segments are handled separately to avoid slope values with a zero
      // denominator.
      pointToSnap.y = segmentEnd.y;
      return pointToSnap;
    }
    if ( segmentEnd.x == segmentStart.x ) {
      // We don't even have to calculate slope or an intercept because we already know that line is vertical
      pointToSnap.y = IgnoreMinMaxOrderClamp( pointToSnap.y, segmentStart.y, segmentEnd.y );
      pointToSnap.x = segmentEnd.x;
      return pointToSnap;
    }
    float m1 = GetSlope( segmentStart, segmentEnd );
    float b1 = segmentStart.y - m1 * segmentStart.x;
    float m2 = -1f/m1;
    float b2 = pointToSnap.y - m2 * pointToSnap.x;

    float x = (b2-b1)/(m1-m2);
    // Clamping x and then recomputing y keeps the result on the segment. The point (5,0) on that
    // same segment gives x = 2.5, which is clamped to 2 and yields (2,2).
    x = IgnoreMinMaxOrderClamp( x, segmentStart.x, segmentEnd.x );
    float y = m1 * x + b1;
    return new Vector2( x, y );
  }

  public static float GetSlope( Vector2 point1, Vector2 point2 ) {
    return ( point2.y - point1.y ) / ( point2.x - point1.x );
  }

  /// <summary>
  /// Accepts the limits in either order, as segment endpoints come.
  /// </summary>
  public static float IgnoreMinMaxOrderClamp( float value, float limit1, float limit2 ) {
    if ( limit1 < limit2 ) {
      return Mathf.Clamp( value, limit1, limit2 );
    }
    else {
      return Mathf.Clamp( value, limit2, limit1 );
    }
  }
  #endregion
}
