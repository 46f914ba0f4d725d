/*
 * Measures how much of an area the player has coloured by laying a grid of checkpoints over it and
 * testing brush strokes against them. One of three generators fills the checkpoint list first:
 * from child box colliders, from the opaque pixels of a renderer's texture, or from a source
 * object's renderers with a minimum spacing. TestHits then samples each stroke segment, marks
 * checkpoints within the brush radius, updates Percentage and notifies observers. GetPointValues
 * and GetHighestPointValue report each stroke ID's share, and Reset clears hit flags for a new
 * round.
 */
using UnityEngine;
using System.Collections.Generic;
using TelraTia.Drawing;

public class NorleRiaCanvasEvaluation : Subject
{
    /// <summary>
    /// Used only by GenerateDynamicCheckpoints; the squared form is compared with sqrMagnitude, so
    /// no square root is needed.
    /// </summary>
    public const float MIN_DISTANCE_BETWEEN_CHECKPOINTS = 6f;
    public const float MIN_DISTANCE_BETWEEN_CHECKPOINTS_SQR_MAG = MIN_DISTANCE_BETWEEN_CHECKPOINTS * MIN_DISTANCE_BETWEEN_CHECKPOINTS;

    public TelraTia.Drawing.Canvas m_Canvas;
    /// <summary>
    /// Grid step in world units for every generator and the sampling step along strokes; it must be
    /// positive or the generation loops never end.
    /// </summary>
    public float m_Interval = 10f;
    /// <summary>
    /// Fraction of checkpoints that counts as full progress: with 0.8, hitting 80 of 100
    /// checkpoints already gives a Percentage of 1.
    /// </summary>
    public float m_CompleteRatio = 0.8f;
    public float m_BrushWidthApproximation = 1f;

    protected BoxCollider[] m_Subdivisions;
    protected bool m_IsCompleted;
    protected float m_Percentage;
    protected int m_HitCount;
    protected List<NorleRiaCanvasEvaluationCheckpoint> m_Checkpoints = new List<NorleRiaCanvasEvaluationCheckpoint>();
    protected object m_ForcedEvaluationCheckpointPointID = string.Empty;

    public float Percentage {
        get { return m_Percentage; }
    }

    public bool CheckpointsHaveBeenGenerated
    {
        get { return m_Checkpoints.Count > 0; }
    }

    public object ForcedEvaluationCheckpointPointID
    {
        get { return m_ForcedEvaluationCheckpointPointID; }
        set {
            // Null is stored as an empty string so ToString can always be called; a non-empty
            // value marks every existing checkpoint as hit with that ID, and setting it back to
            // empty leaves those marks in place.
            m_ForcedEvaluationCheckpointPointID = (value == null) ? string.Empty : value;

            if (!string.IsNullOrEmpty(m_ForcedEvaluationCheckpointPointID.ToString()))
            {
                foreach (NorleRiaCanvasEvaluationCheckpoint item in m_Checkpoints)
                {
                    item.SetHit(m_ForcedEvaluationCheckpointPointID);
                }
            }

        }
    }

    #region MonoBehaviour API
    protected void Start()
    {

    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_Subdivisions = null;
        if (m_Checkpoints != null)
        {
            m_Checkpoints.Clear();
            m_Checkpoints = null;
        }
    }
    #endregion

    /// <summary>
    /// Uses only x and y of each child collider's world bounds; bounds from 0 to 25 with interval
    /// 10 give rows at 0, 10 and 20, and overlapping colliders can yield duplicate points.
    /// </summary>
    public void GenerateCheckpoints()
    {
        m_Checkpoints.Clear();
        m_Subdivisions = GetComponentsInChildren<BoxCollider>();

        for (int i = 0; i < m_Subdivisions.Length; i++)
        {
            BoxCollider collider = m_Subdivisions[i];
            for (float x = collider.bounds.min.x; x <= collider.bounds.max.x; x += m_Interval)
            {
                for (float y = collider.bounds.min.y; y <= collider.bounds.max.y; y += m_Interval)
                {
                    NorleRiaCanvasEvaluationCheckpoint checkpoint  = new NorleRiaCanvasEvaluationCheckpoint(new Vector2(x, y));
                    if (!string.IsNullOrEmpty(m_ForcedEvaluationCheckpointPointID.ToString()))
                    {
                        checkpoint.SetHit(m_ForcedEvaluationCheckpointPointID);
                    }
                    m_Checkpoints.Add(checkpoint);
                }
            }
        }
    }

    /// <summary>
    /// Keeps only grid points where the named texture has alpha above zero at the mapped pixel; the
    /// texture must be a readable Texture2D for GetPixel to work.
    /// </summary>
    public void GenerateReadableTextureCheckpoints(Renderer objectRenderer, string textureName = "_MainTex", bool ignoreTiling = false, bool deleteOldPoints = true)
    {
        bool outside = false;
        Vector2 tiling = Vector2.zero;
        int existingcount = 0;
        int pointcounter = 0;
        bool isnew = false;

        if (deleteOldPoints)
            m_Checkpoints.Clear();

        // Tiling is set to one during sampling and the previous scale is restored at the end, so
        // the material keeps its tiling afterwards.
        if (ignoreTiling)
        {
            tiling = objectRenderer.material.mainTextureScale;
            objectRenderer.material.mainTextureScale = Vector2.one;
        }

        Vector3 min = objectRenderer.bounds.min;
        Vector3 max = objectRenderer.bounds.max;

        for (float x = min.x; x <= max.x; x += m_Interval)
        {
            for (float y = min.y; y <= max.y; y += m_Interval)
            {
                Vector3 position = m_Canvas.WorldPositionToTexturePosition(new Vector3(x, y, 0f), Camera.main, ref outside);

                // if texture is not transparent at this point, add checkpoint for it
                if ((objectRenderer.material.GetTexture(textureName) as Texture2D).GetPixel((int)position.x, (int)position.y).a > 0f)
                {
                    if (deleteOldPoints)
                    {
                        NorleRiaCanvasEvaluationCheckpoint checkpoint = new NorleRiaCanvasEvaluationCheckpoint(new Vector2(x, y));

                        if (!string.IsNullOrEmpty(m_ForcedEvaluationCheckpointPointID.ToString()))
                        {
                            checkpoint.SetHit(m_ForcedEvaluationCheckpointPointID);
                        }

                        m_Checkpoints.Add(checkpoint);
                    }

                    else
                    {
                        // When old points are kept, existing checkpoints are reused in list order
                        // and only moved, so their hit flags and IDs carry over to the new
                        // positions.
                        if (m_Checkpoints.Count > pointcounter)
                        {
                            m_Checkpoints[pointcounter].Position = new Vector2(x, y);
                            pointcounter++;
                            existingcount++;
                        }

                        //else is new point, add it
                        else
                        {
                            isnew = true;
                            NorleRiaCanvasEvaluationCheckpoint checkpoint = new NorleRiaCanvasEvaluationCheckpoint(new Vector2(x, y));
                            if (!string.IsNullOrEmpty(m_ForcedEvaluationCheckpointPointID.ToString()))
                            {
                                checkpoint.SetHit(m_ForcedEvaluationCheckpointPointID);
                            }

                            m_Checkpoints.Add(checkpoint);
                            pointcounter++;
                        }
                    }

                }

            }
        }

        //if old points were kept and no new point was found, delete remaining checkpoints
        if(!deleteOldPoints && !isnew)
        {
            // Reached only when nothing was appended: 50 old points and 40 opaque samples leave
            // the first 40 moved and drop the last 10.
            int length = m_Checkpoints.Count;
            for (int i = existingcount; i < length; i++)
            {
                m_Checkpoints.RemoveAt(m_Checkpoints.Count - 1);
            }
        }
        

        // restore tiling after checkpoint generation
        if (ignoreTiling)
            objectRenderer.material.mainTextureScale = tiling;

    }

    /// <summary>
    /// A layer of -1 takes every child renderer. A candidate within 6 units of any existing
    /// checkpoint is skipped, so where two renderers overlap with grids shifted by 3 units, the
    /// second grid's points there are dropped.
    /// </summary>
    public void GenerateDynamicCheckpoints(GameObject source, int layer = -1)
    {
        m_Checkpoints.Clear();

        Renderer[] renderers = source.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            if (layer == -1 || renderer.gameObject.layer == layer)
            {
                for (float x = renderer.bounds.min.x; x <= renderer.bounds.max.x; x += m_Interval)
                {
                    for (float y = renderer.bounds.min.y; y <= renderer.bounds.max.y; y += m_Interval)
                    {
                        bool nearby = false;
                        Vector2 position = new Vector2(x, y);
                        // make sure new checkpoint is at a valid distance from other checkpoints
                        for (int i = 0; i < m_Checkpoints.Count; i++)
                        {
                            if ((m_Checkpoints[i].Position - position).sqrMagnitude <= MIN_DISTANCE_BETWEEN_CHECKPOINTS_SQR_MAG)
                            {
                                nearby = true;
                                break;
                            }
                        }

                        // no checkpoint nearby, add new checkpoint
                        if (!nearby)
                        {
                            NorleRiaCanvasEvaluationCheckpoint checkpoint = new NorleRiaCanvasEvaluationCheckpoint(position);
                            if (!string.IsNullOrEmpty(m_ForcedEvaluationCheckpointPointID.ToString()))
                            {
                                checkpoint.SetHit(m_ForcedEvaluationCheckpointPointID);
                            }
                            m_Checkpoints.Add(checkpoint);
                        }
                    }
                }
            }
        }
    }

    public bool TestHits(Vector3 start, Vector3 end, object pointID = null)
    {
        // No stroke is scored while m_IsCompleted is set; Reset clears it.
        if(m_IsCompleted) 
            return false;

        float halfWidth = CalculateBrushWidth() / 2f * m_BrushWidthApproximation;
        float squareMagnitudeRadius = halfWidth * halfWidth;

        bool hit = false;
        // The sample count is the segment length over the interval (clamped to at least 1),
        // rounded up, with a minimum of one. From (0,0) to (25,0) with interval 10 this gives
        // samples at x = 0, 8.33 and 16.67; the end point itself is never sampled, and z is
        // ignored.
        int subdivisions = Mathf.Max(Mathf.CeilToInt(Mathf.Sqrt((end.x - start.x) * (end.x - start.x) + (end.y - start.y) * (end.y - start.y)) / Mathf.Clamp(m_Interval, 1f, int.MaxValue)), 1);
        for (int i = 0; i < subdivisions; i++)
        {
            float x = start.x + (end.x - start.x) * ((float)i / (float)subdivisions);
            float y = start.y + (end.y - start.y) * ((float)i / (float)subdivisions);
            Vector2 pos = new Vector2(x, y);

            for (int j = 0; j < m_Checkpoints.Count; j++)
            {
                // Already-hit checkpoints are skipped unless a stroke ID is given, in which case a
                // new colour can take them over.
                // A point is counted once, when it is first hit.
                bool wasHit = m_Checkpoints[j].IsHit;
                if (!wasHit || pointID != null)
                {
                    if (m_Checkpoints[j].TestHit(pos, squareMagnitudeRadius, pointID))
                    {
                        hit = true;
                        if (!wasHit)
                        {
                            m_HitCount++;
                        }
                    }
                }
            }
        }

        // 40 hits of 100 checkpoints with ratio 0.8 gives 0.5.
        m_Percentage = m_Checkpoints.Count > 0 ? Mathf.Clamp01((float)m_HitCount / (float)m_Checkpoints.Count / m_CompleteRatio) : 0f;

        NotifyObservers(null);
        return hit;
    }

    /// <summary>
    /// Shares are taken of all checkpoints, not only hit ones, and null IDs are left out: 30 red
    /// and 20 blue out of 100 give 0.3 and 0.2. With no checkpoints at all, the forced ID is
    /// reported at 1.
    /// </summary>
    public Dictionary<object, float> GetPointValues()
    {
        Dictionary<object, int> counters = new Dictionary<object, int>();
        Dictionary<object, float> percentages = new Dictionary<object, float>();

        for (int i = 0; i < m_Checkpoints.Count; i++)
        {
            if (m_Checkpoints[i].PointID != null)
            {
                if (!counters.ContainsKey(m_Checkpoints[i].PointID))
                {
                    counters.Add(m_Checkpoints[i].PointID, 1);
                    percentages.Add(m_Checkpoints[i].PointID, 0f);
                }
                else
                {
                    counters[m_Checkpoints[i].PointID]++;
                }
            }
        }
        
        foreach (object item in counters.Keys)
        {
            percentages[item] = (float)counters[item] / (float)m_Checkpoints.Count;
        }

        if(percentages.Count <= 0 && m_Checkpoints.Count <= 0)
        {
            percentages.Add(m_ForcedEvaluationCheckpointPointID, 1f);
        }

        return percentages;
    }

    /// <summary>
    /// Because the comparison is strict, ties keep the first key met; if every share is zero or
    /// there are none, the key is null and the value is 0.
    /// </summary>
    public KeyValuePair<object, float> GetHighestPointValue()
    {
        Dictionary<object, float> pointValues = new Dictionary<object, float>(GetPointValues());
        float highestValue = 0f;
        object highestKey = null;
        foreach (object key in pointValues.Keys)
        {
            if (pointValues[key] > highestValue)
            {
                highestKey = key;
                highestValue = pointValues[key];
            }
        }

        return new KeyValuePair<object, float>(highestKey, highestValue);
    }

    /// <summary>
    /// Leaves each checkpoint's ID in place, so GetPointValues still counts earlier colours after a
    /// reset.
    /// </summary>
    public void Reset()
    {
        m_IsCompleted = false;
        m_Percentage = 0f;
        m_HitCount = 0;
        for (int i = 0; i < m_Checkpoints.Count; i++)
        {
            m_Checkpoints[i].Reset();
        }
    }

    /// <summary>
    /// Converts the brush size from canvas pixels to world units: brush width times scale, divided
    /// by the pixels spanning the renderer, times its world width. A 32-pixel brush at scale 1 on a
    /// 512-pixel canvas that is 100 units wide gives 6.25. Without a canvas the width is 0, so only
    /// samples at the exact position hit.
    /// </summary>
    protected float CalculateBrushWidth()
    {
        float brushWidth = 0f;
        if (m_Canvas != null)
        {
            brushWidth = m_Canvas.BrushTexture.width * m_Canvas.BrushScale * m_Canvas.m_Renderer.bounds.size.x / (m_Canvas.CanvasTexture.width * m_Canvas.m_Renderer.material.mainTextureScale.x);
        }
        return brushWidth;
    }
}

public class NorleRiaCanvasEvaluationCheckpoint
{
    private Vector2 m_Position;
    private bool m_IsHit;
    private object m_PointID;

    public NorleRiaCanvasEvaluationCheckpoint(Vector2 position)
    {
        m_Position = position;
    }

    #region getter
    public bool IsHit
    {
        get
        {
            return m_IsHit;
        }
    }

    public Vector2 Position
    {
        get { return m_Position; }
        set { m_Position = value; }
    }

    public object PointID
    {
        get { return m_PointID; }
    }
    #endregion

    #region public functions
    public void SetHit(object pointID)
    {
        m_IsHit = true;
        m_PointID = pointID;
    }

    /// <summary>
    /// A sample inside the radius marks the point and overwrites its ID, even with null. The result
    /// tells whether this sample hit the point.
    /// </summary>
    public bool TestHit(Vector2 hitPosition, float squareMagnitudeRadius, object pointID)
    {
        if ((m_Position - hitPosition).sqrMagnitude <= squareMagnitudeRadius)
        {
            m_IsHit = true;
            m_PointID = pointID;
            return true;
        }

        return false;
    }

    public void Reset()
    {
        m_IsHit = false;
    }
    #endregion

    /// <summary>
    /// Gizmos draws only when called during a gizmo pass such as OnDrawGizmos.
    /// </summary>
    public void DrawGizmos()
    {
        float length = 2f;
        Gizmos.DrawCube(new Vector3(m_Position.x, m_Position.y, 0f), new Vector3(length, length, length));
    }
}
