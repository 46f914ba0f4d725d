using TelraTia.Math;

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A 2D/3D bezier curve that uses control points, defined by the user, to create a path between two locations.
/// </summary>
/// <remarks>Due to connectivity and guarantee came, certain control points are expected based on the BEZIER_INCREMENT.</remarks>
[ExecuteInEditMode()]
public class BezierPath : MonoBehaviour
{
    /// <summary>
    /// The minimum number of control points required for a bezier curve.
    /// </summary>
    public const int MIN_POINT_COUNT = 4;

    /// <summary>
    /// The default segment count for editor creation.
    /// </summary>
    public const int SEGMENT_COUNT = 50;

    /// <summary>
    /// The check increment value; points are expected to exist at 3-interval cycles.
    /// </summary>
    /// <remarks>Points are checked to see if they should belong on the current line, or the next segment.</remarks>
    public const int BEZIER_INCREMENT = 3;

    /// <summary>
    /// The ratio from 0 to 1.
    /// </summary>
    public const float RATIO_INCREMENT = 0.01f;

    /// <summary>
    /// The offset of bezier path control points when the Extend() function is called.
    /// </summary>
    public const float EXTEND_OFFSET = 1f;

    /// <summary>
    /// The default distance between points for distance-based definitions.
    /// </summary>
    public const float DEFAULT_DISTANCE = 1f;

    /// <summary>
    /// Segment number to calculate the length. Used for generating a countable method of size the bezier.
    /// </summary>
    protected const int LENGTH_CALCULATION_SEGMENTS = 100;

    /// <summary>
    /// The bezier curve can have various point calculation methods.
    /// LEGACY uses the basic dotted line connection, relative to the segment's length on the path.
    /// Once data is saved in LEGACY curve, it should not be changed back to SEGMENT since both are segment based.
    /// SEGMENT is a straight line distance based on the inverse precision; depending on length & angle the length may not be uniform.
    /// DISTANCE is based on evenly spread points, relative to the set spread distance.
    /// </summary>
    public enum eCurveDefinition
    {
        LEGACY,
        SEGMENT,
        DISTANCE
    }

    /// <summary>
    /// The bezier curve can have various curve types.
    /// </summary>
    public enum eCurveType
    {
        SMOOTH,
        BROKEN
    }

    /// <summary>
    /// The source field for determining the conditional indicator.
    /// </summary>
    private const string CONDITIONAL_SOURCE_FIELD = "m_IsSegmentBased";

    /// <summary>
    /// The type of curve: Smooth or Broken.
    /// </summary>
    /// <remarks>NOTE: Broken types are useful for tetherball and pathing algorithms that require dispersed waypoints.</remarks>
    public eCurveType m_CurveType = eCurveType.SMOOTH;

    /// <summary>
    /// The method used for calculating the points from user input.
    /// </summary>
    public eCurveDefinition m_CurveDefinition = eCurveDefinition.LEGACY;

    /// <summary>
    /// The length of the bezier.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    protected float m_Length = 0f;

    /// <summary>
    /// If true, the path is based on the calculation using the segment count.
    /// If false, the path is based on thd calculation using the distance between points.
    /// </summary>
    [SerializeField]
    [GalvaDex]
    private bool m_IsSegmentBased = false;

    /// <summary>
    /// The number of segments to use between anchors; points will evenly space between the segments.
    /// </summary>
    [ConditionalShow(CONDITIONAL_SOURCE_FIELD)]
    public int m_SegmentCount = SEGMENT_COUNT;

    /// <summary>
    /// The distance between points on the path.
    /// </summary>
    [ConditionalHide(CONDITIONAL_SOURCE_FIELD)]
    public float m_PointDistance = DEFAULT_DISTANCE;

    /// <summary>
    /// The extended distance when adding points to the bezier.
    /// </summary>
    public float m_ExtendOffset = EXTEND_OFFSET;

    /// <summary>
    /// The list of points used in the path calculation. This is generally relative to the units the user provides.
    /// </summary>
    [SerializeField]
    protected List<Vector3> m_Points = new List<Vector3>();

    /// <summary>
    /// The list of calculated points on the path based on the set u-value increment.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    protected List<Vector3> m_PathPoints = new List<Vector3>();

    /// <summary>
    /// The precision of calcuting the path length.
    /// </summary>
    [SerializeField]
    [Range(100, 1000)]
    protected int m_Precision = LENGTH_CALCULATION_SEGMENTS;

    /// <summary>
    /// Binding call for updating the script in the editor.
    /// </summary>
    public Action m_OnBezierUpdated = null;

    /// <summary>
    /// The path points relative to the characteristics they have on the path.
    /// </summary>
    public List<Vector3> Points
    {
        get { return m_Points; }
        set { m_Points = value; }
    }

    /// <summary>
    /// The path points from the calculation method, relative to the characteristics they have on the path.
    /// </summary>
    public List<Vector3> PathWorldPoints
    {
        get
        {
            List<Vector3> pointList = new List<Vector3>();

            foreach (Vector3 pathPoint in m_PathPoints)
            {
                pointList.Add(transform.TransformPoint(pathPoint));
            }

            return pointList;
        }
    }

    /// <summary>
    /// The path points from the calculation method, relative to the local position of the object.
    /// </summary>
    /// <remarks>If you need a world space position, try PathWorldPoints.</remarks>
    /// <seealso cref="PathWorldPoints"/>
    public List<Vector3> PathPoints
    {
        get { return m_PathPoints; }
    }

    /// <summary>
    /// The length of the bezier.
    /// </summary>
    public float Length
    {
        get { return m_Length; }
    }

    /// <summary>
    /// Returns true if the current path has been pre-calculated.
    /// </summary>
    public bool IsPreCalculated
    {
        get { return m_PathPoints.Count > 0; }
    }

    /// <summary>
    /// Useful for creating a base curve, on awake.
    /// </summary>
    /// <seealso cref="CreateDefaultControlPoints"/>
    protected virtual void Awake()
    {
        // Adds the default points to the curve.
        CreateDefaultControlPoints();
    }

    /// <summary>
    /// Teardown of the bezier elements.
    /// </summary>
    protected virtual void OnDestroy()
    {
        m_OnBezierUpdated = null;
    }

    /// <summary>
    /// Called in the editor when the serialized object is changed in any way.
    /// </summary>
    protected virtual void OnValidate()
    {
        // Sets the segmented flag for curve updates. Saves the flipping between segment count and distance type curves.
        m_IsSegmentBased = m_CurveDefinition == eCurveDefinition.LEGACY || m_CurveDefinition == eCurveDefinition.SEGMENT;
    }

    /// <summary>
    /// Pre-calculates all points on the path.
    /// </summary>
    /// <seealso cref="GetCalculationMethod"/>
    public void PreCalculatePoints()
    {
        // Clears the previously calculated points.
        m_PathPoints.Clear();
        
        // The starting point is always the same start point.
        m_PathPoints.Add(m_Points[0]);

        // Gets the points based on the supported type.
        Action<Action<Vector3, int>> calcMethod = GetCalculationMethod();
        if (calcMethod != null)
        {
            calcMethod((pathPoint, pointIndex) => { m_PathPoints.Add(pathPoint); });
        }

        // The end point is always the same end point.
        m_PathPoints.Add(m_Points[m_Points.Count - 1]);
    }

    /// <summary>
    /// Gets the coordinates of a point on the path based on the given ratio.
    /// </summary>
    /// <param name="ratio">The ratio where the point will exist</param>
    /// <param name="space">The space the point is relative to.</param>
    /// <returns>The point on the path.</returns>
    public Vector3 GetPointOnPath(float ratio, Space space = Space.World)
    {
        if (ratio >= 1)
        {
            var point = m_PathPoints[m_PathPoints.Count - 1];
            if (space == Space.World)
            {
                point = transform.TransformPoint(point);
            }
            return point;
        }

        if (ratio == 0)
        {
            Vector3 point = m_PathPoints[0];
            if (space == Space.World)
            {
                point = transform.TransformPoint(point);
            }
            return point;
        }

        // The user clamps the value in this ratio; this ratio clamping may be redundant.
        float totalDistance = Length * Mathf.Clamp01(ratio);
        float distance = 0;

        for (int i = 0; i < m_PathPoints.Count - 1; i++)
        {
            Vector3 A = m_PathPoints[i];
            Vector3 B = m_PathPoints[i + 1];

            float segment = Vector3.Distance(A, B);
            if (segment + distance >= totalDistance)
            {
                // If the bracketed points have the distance we need:
                Vector3 point = Vector3.Lerp(A, B, Mathf.Clamp01(((totalDistance - distance) / segment)));
                if (space == Space.World)
                {
                    point = transform.TransformPoint(point);
                }
                return point;
            }

            distance += segment;
        }

        var endPoint = m_PathPoints[m_PathPoints.Count - 1];
        if (space == Space.World)
        {
            endPoint = transform.TransformPoint(endPoint);
        }
        return endPoint;
    }

    /// <summary>
    /// Extends the path with an additional set of points in the opposite direction relative to the last two endpoints.
    /// </summary>
    public void Extend()
    {
        // There is no NullReferenceException catching due to the MIN_POINT_COUNT needing to be valid for calculations.
        if (m_Points.Count >= MIN_POINT_COUNT)
        {
            // This normalized vector will work in either case: extending a curve as well as a closed loop. Guarantees connectivity and G2 continuity of the path.
            Vector3 normalizedVector = (m_Points[m_Points.Count - 1] - m_Points[m_Points.Count - 2]);
            normalizedVector.Normalize();

            // Adds three new points to the bezier, each offset from the previous last point by the normalized change vector.
            m_Points.Add(m_Points[m_Points.Count - 1] + normalizedVector);
            m_Points.Add(m_Points[m_Points.Count - 1] + normalizedVector);
            m_Points.Add(m_Points[m_Points.Count - 1] + normalizedVector + new Vector3(-m_ExtendOffset, 0f, 0f));

            OnPathUpdated();
        }
    }

    /// <summary>
    /// Adds a new set of points, relative to the given point location.
    /// </summary>
    /// <remarks>The point will always be placed on a smooth connection.</remarks>
    public void Add(Vector3 point)
    {
        int point1Index = GetIndexBeforePoint(point);
        int point2Index = point1Index + BezierPath.BEZIER_INCREMENT;
        bool isPointValid = point1Index >= 0 && point2Index >= 0 && point2Index <= m_Points.Count && point2Index <= m_Points.Count;

        if (isPointValid)
        {
            List<Vector3> tractList = new List<Vector3>();

            // Normalize ensures that there is connectivity and tanency on the path.
            var normalizedDistance = m_Points[point1Index + 1] - m_Points[point2Index - 1];
            normalizedDistance = normalizedDistance.normalized;

            tractList.Add(point + normalizedDistance);
            tractList.Add(point);
            tractList.Add(point - normalizedDistance);

            m_Points.InsertRange(point1Index + 2, tractList);

            OnPathUpdated();
        }
    }

    /// <summary>
    /// Extends the path with an additional set of points in the same direction at the given distance.
    /// </summary>
    public void Extend(float distance)
    {
        // There is no NullReferenceException catching due to the MIN_POINT_COUNT needing to be valid for calculations.
        if (m_Points.Count >= MIN_POINT_COUNT)
        {
            // Locates the new position to create the curve.
            Vector3 newPosition = GetPointOnPath(distance, Space.Self);

            // Adds the points to continue the curve by inserting each point directly after the last.
            m_Points.Insert(m_Points.Count - BezierPath.BEZIER_INCREMENT + 1, newPosition + new Vector3(-m_ExtendOffset, 0 ,0));
            m_Points.Insert(m_Points.Count - BezierPath.BEZIER_INCREMENT + 1, newPosition);
            m_Points.Insert(m_Points.Count - BezierPath.BEZIER_INCREMENT + 1, newPosition + new Vector3(m_ExtendOffset, 0, 0));

            OnPathUpdated();
        }
    }

    /// <summary>
    /// Reduces the path based on the given set of control points from the end.
    /// </summary>
    public void Reduce()
    {
        // Based on the added 2 points to the control path; there should always be at least MIN_POINT_COUNT-control points to use in calculation.
        if (m_Points.Count - BezierPath.BEZIER_INCREMENT >= MIN_POINT_COUNT)
        {
            // Removes the last points in the list.
            m_Points.RemoveRange(m_Points.Count - BezierPath.BEZIER_INCREMENT, BezierPath.BEZIER_INCREMENT);

            OnPathUpdated();
        }
    }

    /// <summary>
    /// Updates the length of the path.
    /// </summary>
    /// <remarks>Calculation of the length is dependednt on the settings attributed to the path definition. Attempted to avoid user-inputs in deep vector calculations.</remarks>
    public virtual void UpdateLength()
    {
        m_Length = GetSegmentLength(0, m_Points.Count - 1);
    }

    /// <summary>
    /// Called when the path has been updated.
    /// </summary>
    /// <remarks>NOTE: The user is expected to extend functionality if the curve type is altered post-calculation.</remarks>
    public virtual void OnPathUpdated()
    {
        UpdateLength();
    }

    /// <summary>
    /// Gets the ratio when the given point is closest to it on the curve.
    /// </summary>
    /// <remarks>
    /// NOTE: This is an estimate and should relate to ratios that are greater than the value of RATIO_INCREMENT.
    /// As numbers become infinitesimally smaller, there is a greater chance of collision and inaccuracy. 
    /// In theory, there should always be a value that is closer, therefore a false comparison will likely occur infinitesimally close to the point.
    /// </remarks>
    /// <param name="point">The point to find the closest location to.</param>
    /// <param name="ratioIncrement">The ratio increment used to check each point.</param>
    /// <param name="space">The space being queried. Default is world space.</param>
    /// <returns>The ratio of the nearest point.</returns>
    public virtual float GetNearestPoint(Vector3 point, float ratioIncrement = RATIO_INCREMENT, Space space = Space.World)
    {
        float nearestPoint = -1;
        float nearestRatio = 0f;

        // Loops through the path to see.
        for (float ratio = 0f; ratio <= 1; ratio+=ratioIncrement)
        {
            // Gets the point on the bezier at the current ratio.
            Vector3 newPos = GetPointOnPath(ratio, space);

            // Gets the distance between the parameter point & bezier point. Won't work as well if the point is not on the plane.
            float distance = Vector3.Distance(point, newPos);

            if (distance < nearestPoint || nearestPoint == -1)
            {
                // This is a closer point to the node.
                nearestPoint = distance;

                // Gets the ratio for the nearest distance.
                nearestRatio = ratio;
            }
        }

        return nearestRatio;
    }

    /// <summary>
    /// Gets the distance to a point on the curve.
    /// </summary>
    /// <param name="ratio">The ration from 0 to 1 that determines the point location on the curve.</param>
    /// <param name="ratioIncrement">The ratio increment used to check each point.</param>
    /// <returns>The distance along the curve.</returns>
    public virtual float GetPointDistance(float ratio, float ratioIncrement = RATIO_INCREMENT)
    {
        float distance = 0f;

        for (float i = 0f; i <= ratio; i+=ratioIncrement)
        {
            if (i > 0f)
            {
                var currentPoint = GetPointOnPath(i);
                var previousPoint = GetPointOnPath(i - ratioIncrement);

                distance += Vector3.Distance(previousPoint, currentPoint);
            }
        }

        return distance;
    }

    /// <summary>
    /// Generates a quadratic spline for 2- or 3-point deliniation.
    /// </summary>
    /// <param name="nodes">The nodes to use for the calculation.</param>
    /// <param name="apexHeight">The height of the spline.</param>
    /// <param name="space">The space the waypoints are based in. Default is the same space as the bezier.</param>
    public void GenerateFourPointBezier(IList<Vector3> nodes, float apexHeight = 0.0f, Space space = Space.Self)
    {
        if (nodes.Count < 2)
        {
            Debug.LogError("There are not enough nodes in the list to generate a bezier curve (minimum of 2 nodes required).");
            return;
        }
        else if (nodes.Count > 3)
        {
            Debug.LogWarning("The node list has a valid count for a bezier curve; no node generation is required.");
            return;
        }

        // Stores the transform of the object if the value is in world space.
        Vector3 offsetSpace = Vector3.zero;
        if (space == Space.World)
        {
            offsetSpace = this.transform.position;
        }
        
        // Sets the initial & mid points for the quadratic curve.
        Vector3 point0 = nodes[0];
        Vector3 point1 = Vector3.zero;
        Vector3 point2 = Vector3.zero;
        Vector3 point3 = Vector3.zero;
        Vector3 midPoint = Vector3.zero;

        if (nodes.Count == 2)
        {
            point3 = nodes[1];
            midPoint = new Vector3((nodes[0].x + nodes[1].x)/2, nodes[0].y + apexHeight, (nodes[0].z + nodes[1].z) / 2);
        }
        else
        {
            point3 = nodes[2];
            midPoint = nodes[1];
        }

        // Calculates the quadratic bezier.
        // Points 0, 1, & 3 are coincidental with points 0, 1, 2 on a quadratic curve.
        // NOTE: Conversion from quadratic to bezier: Get Q (given quadratic spline coordinates), C0,C3: bezier bounds (what we want to get), => C1 = Q0 + 2/3 * (2 - Q0), C2 = Q1 + 2/3 * (Q1 - x1).
        point1 = point0 + 0.66666666667f * (midPoint - point0);
        point2 = point3 + 0.66666666667f * (midPoint - point3);

        // Changes the points to the bezier spline.
        m_Points[0] = space == Space.World ? this.transform.InverseTransformPoint(point0) : point0 - offsetSpace;
        m_Points[1] = space == Space.World ? this.transform.InverseTransformPoint(point1) : point1 - offsetSpace;
        m_Points[2] = space == Space.World ? this.transform.InverseTransformPoint(point2) : point2 - offsetSpace;
        m_Points[3] = space == Space.World ? this.transform.InverseTransformPoint(point3) : point3 - offsetSpace;

        // Removes all unnecessary points.
        m_Points.RemoveRange(MIN_POINT_COUNT, m_Points.Count - MIN_POINT_COUNT);

        UpdateLength();
    }

    /// <summary>
    /// Calls the bound action for indicating the editor has been updated.
    /// </summary>
    /// <remarks>RESERVED: You shouldn't manually call this; it columinates the traits of the editor.</remarks>
    public void OnBezierFinishedUpdatedInEditor()
    {
        if (m_OnBezierUpdated != null)
        {
            m_OnBezierUpdated();
        }
    }

    /// <summary>
    /// Creates the default points for the bezier curve on awake.
    /// </summary>
    protected virtual void CreateDefaultControlPoints()
    {
        if (m_Points.Count == 0)
        {
            m_Points.Add(new Vector3(0f, 0f, 0f));
            m_Points.Add(new Vector3(0.25f, 1f, 0f));
            m_Points.Add(new Vector3(0.75f, 1f, 0f));
            m_Points.Add(new Vector3(1f, 0f, 0f));

            UpdateLength();
        }
    }

    /// <summary>
    /// Gets the length of the segment between the given set of points.
    /// </summary>
    protected float GetSegmentLength(int startIndex, int endIndex)
    {
        float length = 0;
        for (int i = startIndex; i + BezierPath.BEZIER_INCREMENT <= endIndex; i += BezierPath.BEZIER_INCREMENT)
        {
            var lastPoint = m_Points[i];
            for (int j = 1; j <= m_Precision; j++)
            {
                var ratio = j / (float)m_Precision;
                var newPoint = Bezier.Cubic(ratio, m_Points[i], m_Points[i + 1], m_Points[i + 2], m_Points[i + 3]);
                length += Vector3.Distance(lastPoint, newPoint);
                lastPoint = newPoint;
            }
        }
        return length;
    }

    /// <summary>
    /// Gets the index of the point before the one given. The given point may be between any of the 4 points.
    /// </summary>
    private int GetIndexBeforePoint(Vector3 point)
    {
        int index = -1;

        // Gets the points based on the supported type.
        Action<Action<Vector3, int>> calcMethod = GetCalculationMethod();
        if (calcMethod != null)
        {
            calcMethod((currentPoint, pointIndex) => { if (Mathf.Approximately(Vector3.Distance(point, currentPoint), 0f)) index = pointIndex; });
        }

        return index;
    }

    /// <summary>
    /// Generates the points of a bezier segment, keyed by their distance ratio along the segment.
    /// </summary>
    /// <param name="points">The control points of the path.</param>
    /// <param name="i">The index of the first control point of the segment.</param>
    /// <param name="segmentLength">The length used to calculate the distance ratios.</param>
    /// <returns>The points keyed by their distance ratio.</returns>
    private Dictionary<float, Vector3> GeneratePoints(List<Vector3> points, int i, float segmentLength)
    {
        var p = new Dictionary<float, Vector3>();
        var lastPoint = points[i];
        float totalDistance = 0f;

        for (int j = 0; j < m_Precision; ++j)
        {
            // Gets the next point in the bezier curve.
            var newPoint = Bezier.Cubic(j / (float)m_Precision, points[i], points[i + 1], points[i + 2], points[i + 3]);

            // Gets the distance traveled on the bezier segment. MAJOR FLAW: Precision can only be as high as the number of points in the bezier. Limitation of a pseudo-object method,
            totalDistance += Vector3.Distance(lastPoint, newPoint);

            // Gets the ratio of distance to point.
            float distanceRatio = totalDistance / segmentLength;

            try
            {
                p.Add(distanceRatio, newPoint);
            }
            catch (ArgumentException)
            {
                Debug.Log("Key Exists: " + distanceRatio + " twd: " + totalDistance + " segLen: " + segmentLength, gameObject);
                throw;
            }

            // Assigns the last point.
            lastPoint = newPoint;
        }

        return p;
    }

    private Vector3 GetPointAtRatio(Dictionary<float, Vector3> dictionary, float ratio)
    {
        Vector3 worldPoint = Vector3.zero;
        float difference = float.MaxValue;

        foreach (var kvp in dictionary)
        {
            if (Mathf.Abs(kvp.Key - ratio) < difference)
            {
                difference = Mathf.Abs(kvp.Key - ratio);
                worldPoint = kvp.Value;
            }
        }

        return worldPoint;
    }

    private void LegacyForPointPerSegment(Action<Vector3, int> action)
    {
        for (int i = 0; i + BezierPath.BEZIER_INCREMENT < m_Points.Count; i += BezierPath.BEZIER_INCREMENT)
        {
            for (int j = 1; j < m_SegmentCount; j++)
            {
                var ratio = j / (float)m_SegmentCount;
                var newPoint = Bezier.Cubic(ratio, m_Points[i], m_Points[i + 1], m_Points[i + 2], m_Points[i + 3]);
                action(newPoint, i);
            }
        }
    }

    private void ForPointPerSegment(Action<Vector3, int> action)
    {
        // points per distance
        float fPathLength = GetSegmentLength(0, m_Points.Count - 1);
        float distancePerPoint = fPathLength / m_SegmentCount;
        m_PointDistance = distancePerPoint;

        ForPointPerDistance(action);
    }

    private void ForPointPerDistance(Action<Vector3, int> action)
    {
        float measurableDistance = 0;
        
        for (int i = 0; i + BezierPath.BEZIER_INCREMENT < m_Points.Count; i += BezierPath.BEZIER_INCREMENT)
        {
            float segmentLength = GetSegmentLength(i, i + BezierPath.BEZIER_INCREMENT);
            
            // Accounts for the measurable distance traveled between segments
            segmentLength += measurableDistance;

            // Generates the points of the segment keyed by their distance ratio.
            var p = GeneratePoints(m_Points, i, segmentLength);

            float maxDistance = Mathf.FloorToInt(segmentLength / m_PointDistance);

            float distanceTraveled = 0.0f;
            for (int j = 1; j <= maxDistance; j++)
            {
                float currentDistance = m_PointDistance - measurableDistance;

                distanceTraveled += currentDistance;
                measurableDistance = 0;

                float distanceRatio = distanceTraveled / segmentLength;

                Vector3 worldPoint = GetPointAtRatio(p, distanceRatio);
                action(worldPoint, i);
            }

            measurableDistance = segmentLength - maxDistance * m_PointDistance;
        }
    }

    private Action<Action<Vector3, int>> GetCalculationMethod()
    {
        Action<Action<Vector3, int>> calculationMethod = null;

        if (m_CurveDefinition == eCurveDefinition.LEGACY)
        {
            calculationMethod = LegacyForPointPerSegment;
        }
        else if (m_CurveDefinition == eCurveDefinition.SEGMENT)
        {
            calculationMethod = ForPointPerSegment;
        }
        else if (m_CurveDefinition == eCurveDefinition.DISTANCE)
        {
            calculationMethod = ForPointPerDistance;
        }

        return calculationMethod;
    }
}
