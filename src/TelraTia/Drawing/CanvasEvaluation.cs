using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TelraTia.Drawing
{
    public class CanvasEvaluation : Subject
    {
        #region Variables
        //public
        public const float MIN_DISTANCE_BETWEEN_CHECKPOINTS = 6.0f;
        public const float MIN_DISTANCE_BETWEEN_CHECKPOINTS_SQR_MAG = 36.0f;

        //protected
        [SerializeField]
        protected float m_Interval = 10.0f;
        [SerializeField]
        protected float m_HitPixelStep = 10.0f;
        [SerializeField]
        protected float m_CompleteRatio = .8f;
        [SerializeField]
        protected float m_BrushWidthApproximation = 1.0f;
        [SerializeField]
        protected Canvas m_Canvas;
        [SerializeField]
        protected Renderer m_TextureRenderer;
        [SerializeField]
        protected string m_TextureName = "_MainTex";
        [SerializeField]
        protected bool m_IsGeneratePointsAtStart = true;

        protected BoxCollider[] m_Subdivisions;
        protected bool m_IsCompleted = false;
        protected float m_Percentage = 0.0f;
        protected int m_HitCount = 0;
        protected List<CanvasEvaluationCheckpoint> m_Checkpoints = new List<CanvasEvaluationCheckpoint>();
        protected bool m_ForceTestHits = false;
        protected object m_ForcedEvaluationCheckpointPointID = string.Empty;
        #endregion

        #region Accessors
        public float Percentage
        {
            get
            {
                return m_Percentage;
            }
        }

        public bool CheckpointsHaveBeenGenerated
        {
            get
            {
                return m_Checkpoints.Count > 0;
            }
        }

        public object ForcedEvaluationCheckpointPointID
        {
            get
            {
                return m_ForcedEvaluationCheckpointPointID;
            }
            set
            {
                m_ForcedEvaluationCheckpointPointID = (value == null) ? string.Empty : value;
                if (!string.IsNullOrEmpty(m_ForcedEvaluationCheckpointPointID.ToString()))
                {
                    foreach (CanvasEvaluationCheckpoint checkpoint in m_Checkpoints)
                    {
                        checkpoint.SetHit(m_ForcedEvaluationCheckpointPointID);
                    }
                }
            }
        }

        public bool IsCompleted
        {
            get
            {
                return m_IsCompleted;
            }
        }

        public float CompleteRatio
        {
            get
            {
                return m_CompleteRatio;
            }

            set
            {
                m_CompleteRatio = value;
            }
        }

        public int CheckPointCount
        {
            get
            {
                return m_Checkpoints.Count;
            }
        }

        public int HitCount
        {
            get
            {
                return m_HitCount;
            }
        }

        public Canvas Canvas
        {
            get
            {
                return m_Canvas;
            }
        }

        public bool ForceTestHits
        {
            get
            {
                return m_ForceTestHits;
            }
            set
            {
                m_ForceTestHits = value;
            }
        }
        #endregion

        #region Native Methods
        /// <summary>
        /// Usually you will let this method generate the checkpoints. 
        /// However, you may want to call GenerateCheckpoints or GenerateReadableTextureCheckpoints manually.
        /// For example, if you are not using the PictureCanvas with a Texture2D attached.
        /// </summary>
        protected virtual void Start()
        {
            if (m_IsGeneratePointsAtStart)
            {
                GenerateReadableTextureCheckpoints();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            m_Subdivisions = null;
            if (null != m_Checkpoints)
            {
                m_Checkpoints.Clear();
                m_Checkpoints = null;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Generates the checkpoints based on the box colliders of the children of this object. Specifically, the interval distance of points per colliders.
        /// </summary>
        public virtual void GenerateCheckpoints()
        {
            m_Checkpoints.Clear();

            m_Subdivisions = GetComponentsInChildren<BoxCollider>();
            for (int i = 0; i < m_Subdivisions.Length; i++)
            {
                BoxCollider subdivision = m_Subdivisions[i];
                for (float x = subdivision.bounds.min.x; x <= subdivision.bounds.max.x; x += m_Interval)
                {
                    for (float y = subdivision.bounds.min.y; y <= subdivision.bounds.max.y; y += m_Interval)
                    {
                        CanvasEvaluationCheckpoint checkpoint = CreateCheckpoint(new Vector2(x, y));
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
        /// Generates the checkpoints based on the pixels contained within this canvases RGB texture (e.g. not the alpha channel) compared to the renderr's textures size. 
        /// It works intelligently such that if you call this method multiple times and the settings have not changed it retains its current checkpoints
        /// to maintain overall progress. This is useful when you need to call it multiple times but the texture changes throughout the lifetime of this application.
        /// </summary>
        public virtual void GenerateReadableTextureCheckpoints()
        {
            GenerateReadableTextureCheckpoints(m_TextureRenderer, m_TextureName);
        }

        /// <summary>
        /// Generates the checkpoints based on the pixels contained within this canvases RGB texture (e.g. not the alpha channel) compared to the renderr's textures size. 
        /// It works intelligently such that if you call this method multiple times and the settings have not changed it retains its current checkpoints
        /// to maintain overall progress. This is useful when you need to call it multiple times but the texture changes throughout the lifetime of this application.
        /// </summary>
        /// <param name="textureName">Which texture property to use, referred to as by its name in Unity. 
        /// For instance, the main texture is: "_MainTex", the bump map is "_BumpMap", the emission map is "_EmissionMap", etc. withouth the quotations.
        /// You can see the texture slot names under the Materials tab and it will show you which is which e.g. "Bump Map" says _BumpMap in the Inspector,
        /// "Emission Map" means _EmissionMap and that's what you need as an argument here without quotations.</param>
        /// <param name="ignoreTiling">If you scale the renderer's material to influence this evaluation's checkpoint total, then set true here, otherwise the points may be spaced incorrectly,
        /// however when false and when the scale is changed, this validation must be called again.</param>
        /// <param name="deleteOldPoints">Leave this true unless you need it to recalculate points and want to retain having & hitting the same points as generated previously, false will progress with updating those points.
        /// Anytime you need to recalculate the checkpoints set this to true, then set it to false to retain progress before re-calculating.</param>
        public virtual void GenerateReadableTextureCheckpoints(Renderer objectRenderer, string textureName = "_MainTex", bool ignoreTiling = false, bool deleteOldPoints = true)
        {
            bool isInsideBounds = false;
            Vector2 scale = Vector2.zero;
            int validCkpoints = 0;
            int checkpointIterator = 0;
            bool expectedPointCount = false;

            if (deleteOldPoints)
            {
                m_Checkpoints.Clear();
            }

            // if we are using a scaled canvas, set the drawing to be ignored from the scale property so it is not marked as completed early, important if the total number of valid points has already been calculated
            if (ignoreTiling)
            {
                scale = objectRenderer.material.mainTextureScale;
                objectRenderer.material.mainTextureScale = Vector2.one;
            }

            Vector3 boundsMin = objectRenderer.bounds.min;
            Vector3 boundsMax = objectRenderer.bounds.max;
            Texture2D tex = DrawingHelper.TextureToTexture2D(objectRenderer.material.GetTexture(textureName));
            Vector2 rendererTextureScale = objectRenderer.material.GetTextureScale(textureName);

            // for each distance between interval
            for (float x = boundsMin.x; x <= boundsMax.x; x += m_Interval)
            {
                for (float y = boundsMin.y; y <= boundsMax.y; y += m_Interval)
                {
                    // by calulating all valid evaluation points based on the provided sized texture, we only need to check against a single tiling texture to know all valid points
                    if (tex == null)
                    {
                        continue;
                    }
                    Vector2 checkPosition = DrawingHelper.WorldPositionToTexturePosition(new Vector3(x, y, 0), Camera.main, ref isInsideBounds, tex.width, tex.height, rendererTextureScale, objectRenderer);
                    if (tex != null && IsValidTexturePixel(tex.GetPixel((int)checkPosition.x, (int)checkPosition.y)))
                    {
                        // if its valid create the checkoint from either recreating it or creating a new one.
                        if (deleteOldPoints)
                        {
                            CanvasEvaluationCheckpoint checkpoint = CreateCheckpoint(new Vector2(x, y), new Vector2(checkPosition.x, checkPosition.y));
                            if (!string.IsNullOrEmpty(m_ForcedEvaluationCheckpointPointID.ToString()))
                            {
                                checkpoint.SetHit(m_ForcedEvaluationCheckpointPointID);
                            }
                            m_Checkpoints.Add(checkpoint);
                        }
                        else
                        {
                            if (m_Checkpoints.Count > checkpointIterator)
                            {
                                // if the points were previously ignored due to being a scaled and/or duplicated texture, then update the check position 
                                m_Checkpoints[checkpointIterator].Position = new Vector2(x, y);
                                checkpointIterator++;
                                validCkpoints++;
                            }
                            else
                            {
                                // otherwise, some new points were added, just add to the list, also call set Hit on the checkpoint so the points properly tally together for when using statistics
                                expectedPointCount = true;
                                CanvasEvaluationCheckpoint checkpoint = CreateCheckpoint(new Vector2(x, y), new Vector2(checkPosition.x, checkPosition.y));
                                if (!string.IsNullOrEmpty(m_ForcedEvaluationCheckpointPointID.ToString()))
                                {
                                    checkpoint.SetHit(m_ForcedEvaluationCheckpointPointID);
                                }
                                m_Checkpoints.Add(checkpoint);
                                checkpointIterator++;
                            }
                        }
                    }
                }
            }

            // fix extra checkpoints that should no longer be valid
            if (!deleteOldPoints && !expectedPointCount)
            {
                for (int i = m_Checkpoints.Count, validCountIterator = validCkpoints; i > validCountIterator; ++validCountIterator)
                {
                    m_Checkpoints.RemoveAt(m_Checkpoints.Count - 1);
                }
            }

            // reset any scale to the renderer
            if (ignoreTiling)
            {
                objectRenderer.material.mainTextureScale = scale;
            }
        }

        /// <summary>
        /// Can be used to dynamically generate the aboundance of points per renderer's child transforms. 
        /// This may be used to build a Tron-like vector image out of gameObjects, placing the renderer objects for this evaluation's child gameobjects.
        /// </summary>
        /// <param name="source">What gameObject to crawl all child renders from and generate an average number of checkpoints from.</param>
        /// <param name="layer">[optional] Which layer should be checked, if -1 then all layers are examined.</param>
        public virtual void GenerateDynamicCheckpoints(GameObject source, int layer = -1)
        {
            m_Checkpoints.Clear();

            Renderer[] childrenRenderers = source.GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in childrenRenderers)
            {
                // if its not on the same layer as the checkpoints, then skip it
                if (layer != -1 && renderer.gameObject.layer != layer)
                {
                    continue;
                }

                // for each distance between interval
                for (float x = renderer.bounds.min.x; x <= renderer.bounds.max.x; x += m_Interval)
                {
                    for (float y = renderer.bounds.min.y; y <= renderer.bounds.max.y; y += m_Interval)
                    {
                        // crate checkpoint but check its not already too close to anothe checkpoint
                        // we do this to ignore overlapping gameObjects in order to have a consistent checkpoint total
                        // This way when a complete ratio is set, it swill set itself as the renderers are clearing & populating this evaluation on starting encounters
                        bool tooCloseToCheckpoint = false;
                        Vector2 checkpointPosition = new Vector2(x, y);
                        for (int i = 0; i < m_Checkpoints.Count; i++)
                        {
                            if ((m_Checkpoints[i].Position - checkpointPosition).sqrMagnitude <= MIN_DISTANCE_BETWEEN_CHECKPOINTS_SQR_MAG)
                            {
                                tooCloseToCheckpoint = true;
                                break;
                            }
                        }

                        if (!tooCloseToCheckpoint)
                        {
                            CanvasEvaluationCheckpoint checkpoint = CreateCheckpoint(checkpointPosition);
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

        /// <summary>
        /// This finds the distances between a start and end ray, then it checks whether or not these points, in accordance with the brush approximation, are inside or touching any of the checkpoints in the list.
        /// </summary>
        /// <param name="start">The origin of the ray.</param>
        /// <param name="end">The ray end, this is a world positon which which the renderer should represent in texture pixels.</param>
        /// <param name="pointID">[optional]If the checkpoint is hit with this, what the value of this evaluation should represent. You can omit this so that the render's ID is used.</param>
        /// <returns>True if one of the checkpoints was considered hit and set, false otherwise.</returns>
        public virtual bool TestHits(Vector3 start, Vector3 end, object pointID = null)
        {
            if (m_IsCompleted && !m_ForceTestHits)
            {
                return false;
            }
            float brushRadius = CalculateBrushWidth() / 2f * m_BrushWidthApproximation;
            float squareMagBrushRadius = brushRadius * brushRadius;
            bool didHit = false, isCheckpointHit = false;

            float totalDist = Mathf.Sqrt((end.x - start.x) * (end.x - start.x) + (end.y - start.y) * (end.y - start.y));
            int iterations = Mathf.Max(Mathf.CeilToInt(totalDist / Mathf.Clamp(m_HitPixelStep, 1f, int.MaxValue)), 1); //cieling to anti-aliase
            Vector2 newHitPos = Vector2.zero;
            float x = 0f, y = 0f;
            for (int i = 0; i < iterations; i++)
            {
                x = start.x + (end.x - start.x) * (i / (float)iterations);
                y = start.y + (end.y - start.y) * (i / (float)iterations);
                newHitPos = new Vector2(x, y);
                for (int c = 0; c < m_Checkpoints.Count; c++)
                {
                    isCheckpointHit = m_Checkpoints[c].IsHit;
                    if (isCheckpointHit && null == pointID)
                    {
                        continue;
                    }

                    if (IsCheckpointHit(m_Checkpoints[c], newHitPos, squareMagBrushRadius, pointID))
                    {
                        didHit = true;
                        if (!isCheckpointHit)
                        {
                            m_HitCount++;
                        }
                    }
                }
            }

            UpdatePercentage();
            return didHit;
        }

        /// <summary>
        /// Reverses the hits kind of like un-evaluating with an eraser. Finds the distances between a start and end ray, 
        /// then it checks whether or not these points, in accordance with the brush approximation, are inside or touching any of the checkpoints in the list.
        /// </summary>
        /// <param name="start">The origin of the ray.</param>
        /// <param name="end">The ray end, this is a world positon which which the renderer should represent in texture pixels.</param>
        /// <param name="pointID">[optional]The value that was evaluated previously to reverse. 
        /// If using representative ID's for checkpoints please specify this so that it can evaluate using reference ids, otherwise leave it so 
        /// that the renderer's ID is used.
        /// </param>
        /// <returns>True if one of the checkpoints was considered hit and set, false otherwise.</returns>
        public virtual bool ReverseHits(Vector3 start, Vector3 end, object pointID)
        {
            float brushRadius = CalculateBrushWidth() / 2f * m_BrushWidthApproximation;
            float squareMagBrushRadius = brushRadius * brushRadius;
            bool didHit = false, isCheckpointHit = false;

            float totalDist = Mathf.Sqrt((end.x - start.x) * (end.x - start.x) + (end.y - start.y) * (end.y - start.y));
            int iterations = Mathf.Max(Mathf.CeilToInt(totalDist / Mathf.Clamp(m_HitPixelStep, 1f, int.MaxValue)), 1); //cieling to anti-aliase
            Vector2 newHitPos = Vector2.zero;
            float x = 0f, y = 0f;
            for (int i = 0; i < iterations; i++)
            {
                x = start.x + (end.x - start.x) * (i / (float)iterations);
                y = start.y + (end.y - start.y) * (i / (float)iterations);
                newHitPos = new Vector2(x, y);
                for (int c = 0; c < m_Checkpoints.Count; c++)
                {
                    isCheckpointHit = m_Checkpoints[c].IsHit;
                    if (!isCheckpointHit && null == pointID)
                    {
                        continue;
                    }

                    if (IsCheckpointInBrush(m_Checkpoints[c], newHitPos, squareMagBrushRadius))
                    {
                        didHit = true;
                        if (isCheckpointHit)
                        {
                            m_Checkpoints[c].SetHit(false, pointID);
                            m_HitCount--;
                        }
                    }
                }
            }

            UpdatePercentage();
            return didHit;
        }

        /// <summary>
        /// Iterates and various checkpoints and will evaluate them as hit if they pass the checkpoint check criteria.
        /// </summary>
        /// <param name="pointID">The guid/key to set these points to.</param>
        public virtual void SetHits(object pointID)
        {
            for (int c = 0; c < m_Checkpoints.Count; c++)
            {
                if (IsCheckpointAValidHit(m_Checkpoints[c]))
                {
                    if (!m_Checkpoints[c].IsHit)
                    {
                        m_HitCount++;
                    }
                    m_Checkpoints[c].SetHit(pointID);
                }
            }

            UpdatePercentage();
        }

        /// <summary>
        /// Collects the hits and aggregates a dictionary containing the grouping / tallying of hit to unhit checkpoints.
        /// </summary>
        /// <returns>A list of objects that have a referencing pointID and the decimal value of this group to the total of unhit or hit custom points.</returns>
        public virtual Dictionary<object, float> GetPointValues()
        {
            Dictionary<object, int> pointHitTally = new Dictionary<object, int>();
            Dictionary<object, float> pointValues = new Dictionary<object, float>();

            for (int c = 0; c < m_Checkpoints.Count; c++)
            {
                if (null != m_Checkpoints[c].PointID)
                {
                    if (!pointHitTally.ContainsKey(m_Checkpoints[c].PointID))
                    {
                        pointHitTally.Add(m_Checkpoints[c].PointID, 1);
                        pointValues.Add(m_Checkpoints[c].PointID, 0f);
                    }
                    else
                    {
                        pointHitTally[m_Checkpoints[c].PointID]++;
                    }
                }
            }

            ICollection<object> keys = pointHitTally.Keys;
            foreach (object id in keys)
            {
                pointValues[id] = (float)pointHitTally[id] / m_Checkpoints.Count;
            }

            if (pointValues.Count == 0 && m_Checkpoints.Count == 0)
            {
                pointValues.Add(m_ForcedEvaluationCheckpointPointID, 1f);
            }

            return pointValues;
        }

        /// <summary>
        /// Retrieves the pointID with the most number of checkpoints, which means the color value.
        /// </summary>
        /// <returns>The highest count or 1f if no evaluation has started.</returns>
        public virtual object GetHighestPointValue()
        {
            Dictionary<object, float> pointValues = new Dictionary<object, float>(GetPointValues());
            float highest = 0f;
            object highestKey = null;

            ICollection<object> keys = pointValues.Keys;
            foreach (object id in keys)
            {
                if (pointValues[id] > highest)
                {
                    highestKey = id;
                    highest = pointValues[id];
                }
            }

            return highestKey;
        }

        /// <summary>
        /// Retrieves the highest point value percentage. This represents a fraction of 100% for each pointID value found,
        /// for instance if only one pointID value column was hit, then it will be 1.0f always.
        /// If it were 50/50 color when you complete all checkpoints then this will result in .5f.
        /// This method differs from calling GetHighestPointValue(); because that would only return the GUID/ID of the most frequent point value value.
        /// </summary>
        /// <returns>The highest percent value of the highest point of all point values.</returns>
        public virtual float GetHighestPointValuePercent()
        {
            Dictionary<object, float> pointValues = new Dictionary<object, float>(GetPointValues());
            float highest = 0f;

            ICollection<object> keys = pointValues.Keys;
            foreach (object id in keys)
            {
                if (pointValues[id] > highest)
                {
                    highest = pointValues[id];
                }
            }

            return highest;
        }

        /// <summary>
        /// Resets this evaluation and all its checkpoint states.
        /// </summary>
        public virtual void Reset()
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
        /// Checks whether or not this color saturated enough to be considered a valid checkpoint.
        /// </summary>
        /// <param name="pixel">The color of the texture pixel to test.</param>
        /// <returns>True, as long as the pixel provided is considered a valid checkpoint, usually this is where our alpha is greater than 0f.</returns>
        protected virtual bool IsValidTexturePixel(Color pixel)
        {
            return pixel.a > 0f;
        }

        protected virtual CanvasEvaluationCheckpoint CreateCheckpoint(Vector2 worldPosition, Vector2 textureCoord)
        {
            return new CanvasEvaluationCheckpoint(worldPosition);
        }

        protected virtual CanvasEvaluationCheckpoint CreateCheckpoint(Vector2 worldPosition)
        {
            return CreateCheckpoint(worldPosition, Vector2.zero);
        }

        /// <summary>
        /// Checks whether or not the specified checkpoint is valid for being hit, this is used in the SetHits(); and TestHits(); methods within the checkpoint iteration loops.
        /// </summary>
        /// <param name="checkpoint">The checkpoint to evaluate, cast as the specific type or expected subclass when you over-ride this method.</param>
        /// <returns>True if the checkpoint is not locked or some other condition which you over-ride, false otherwise.</returns>
        protected virtual bool IsCheckpointAValidHit(CanvasEvaluationCheckpoint checkpoint)
        {
            return true;
        }

        /// <summary>
        /// Tests whether a ray representing the brush width is inside a given checkpoint.
        /// </summary>
        /// <param name="checkpoint">The checkpoint to check against being <see cref="IsCheckpointAValidHit"/>.</param>
        /// <param name="hitPosition">The ray coordinate in world space which which the renderer should represent in texture pixels.</param>
        /// <param name="squareMagnitudeBrushRadius">The distance representing the brush radius which sits on the canvas plane assuming this evaluation is attached to a canvas drawnig tool component.</param>
        /// <returns>True, if the brush (the ray) is considered inside the checkpoint, false otherwise.</returns>
        protected virtual bool IsCheckpointInBrush(CanvasEvaluationCheckpoint checkpoint, Vector2 hitPosition, float squareMagnitudeBrushRadius)
        {
            return (checkpoint.Position - hitPosition).sqrMagnitude <= squareMagnitudeBrushRadius;
        }

        /// <summary>
        /// Determines if a checkpoint is hit, this method is the call from the hit tests, this is the specific mechanism for determining if hit, it wraps up the checks and specifies which checkpoint method to invoke.
        /// </summary>
        /// <param name="checkpoint">The checkpoint to check against being <see cref="IsCheckpointAValidHit"/>.</param>
        /// <param name="hitPosition">The ray coordinate in world space which which the renderer should represent in texture pixels.</param>
        /// <param name="squareMagnitudeBrushRadius">The distance representing the brush radius which sits on the canvas plane assuming this evaluation is attached to a canvas drawnig tool component.</param>
        /// <param name="pointID">The point id associated with this check, which is usually the eraser id or color id of the brush.</param>
        /// <returns></returns>
        protected virtual bool IsCheckpointHit(CanvasEvaluationCheckpoint checkpoint, Vector2 hitPosition, float squareMagnitudeBrushRadius, object pointID)
        {
            return checkpoint.TestHit(hitPosition, squareMagnitudeBrushRadius, pointID);
        }

        /// <summary>
        /// Gets the brushwidth on the local canvas.
        /// </summary>
        /// <returns>The brush width in worldspace coordinate system.</returns>
        protected virtual float CalculateBrushWidth()
        {
            float brushWidth = 0f;

            // ensure we have a canvas, and the canvas has a brush we can try to apply it with our scale
            if (m_Canvas != null)
            {
                brushWidth = ((float)m_Canvas.BrushTexture.width * m_Canvas.BrushScale) * m_Canvas.m_Renderer.bounds.size.x / (m_Canvas.CanvasTexture.width * m_Canvas.m_Renderer.material.mainTextureScale.x);
            }

            return brushWidth;
        }

        /// <summary>
        /// Gets the renderer property on any renderer in the child hierarchy that provides the tile scale for the specified texture name's current material.
        /// </summary>
        /// <param name="worldPosition">The position in world-space of the canvas which we want to convert to an approximated texture position.</param>
        /// <param name="camera">The camera viewing the renderer.</param>
        /// <param name="isInsideTexture">On output, whether or not this position is considered with the dimensions of the canvases texture. This is useful to show or hide cursors.</param>
        /// <param name="textureName">The name of the texture as referred to by Unity, such as _MainTex . . ., see GenerateReadableTextureCheckpoints for more information.</param>
        /// <param name="renderer">The renderer to get information about, this renderer should have a texture or one using the specified name.</param>
        /// <returns>The vector of the position in the texture.</returns>
        protected virtual Vector2 WorldPositionToTexturePosition(Vector3 worldPosition, Camera camera, ref bool isInsideTexture, string textureName, Renderer renderer)
        {
            Vector2 scale = renderer.material.GetTextureScale(textureName);
            Texture2D textureAlias = renderer.material.GetTexture(textureName) as Texture2D;
            return DrawingHelper.WorldPositionToTexturePosition(worldPosition, camera, ref isInsideTexture, textureAlias.width, textureAlias.height, scale, renderer);
        }
        #endregion
        #region Helper Methods
        /// <summary>
        /// Updates the current percentage by taking into account the total hits divided by the total checkpoints and further divided by the completion ratio.
        /// </summary>
        protected void UpdatePercentage()
        {
            float hitRatio = m_Checkpoints.Count > 0 ? (float)m_HitCount / m_Checkpoints.Count : 0f;
            m_Percentage = Mathf.Clamp01(hitRatio / m_CompleteRatio);
            if (!m_IsCompleted && m_Checkpoints.Count > 0 && hitRatio >= m_CompleteRatio)
            {
                m_IsCompleted = true;
            }

            NotifyObservers();
        }
        #endregion
    }
}
