using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.Drawing
{
    [RequireComponent(typeof(CanvasEvaluation))]
    public class CanvasProgressionHelper : MonoBehaviour
    {
        #region Variables
        private const float AUTOFILL_INCREMENT_OVERLAP = .6f;
        private const float FADE_TIME = .12f;

        [Header("Autofill")]
        [SerializeField]
        protected Canvas m_AutofillCanvas;

        protected CanvasEvaluation m_CanvasEvaluation;
        protected float m_DefaultAutofillCanvasTransparency;
        protected float m_AutofillMaxWidth;
        protected float m_AutofillMaxHeight;
        protected float m_AutofillIncrement = 1f;

        public delegate bool IncrementPosition(ref Vector2 position);
        #endregion

        #region Accessors
        public float Percentage
        {
            get
            {
                return Evaluation.Percentage;
            }
        }

        public int CheckpointHitCount
        {
            get
            {
                return Evaluation.HitCount;
            }
        }

        public Canvas EvaluationCanvas
        {
            get
            {
                return Evaluation.Canvas;
            }
        }

        public Canvas AutofillCanvas
        {
            get
            {
                return m_AutofillCanvas;
            }
        }

        protected CanvasEvaluation Evaluation
        {
            get
            {
                if (m_CanvasEvaluation == null)
                {
                    m_CanvasEvaluation = GetComponent<CanvasEvaluation>();
                }
                return m_CanvasEvaluation;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets up the tool with all required dependences for tracking the evaluation progression of an area on a renderer.
        /// </summary>
        /// <param name="defaultAutofillColor">The default color to have the pre-filled canvas be, usually transparnet white or similar, for verification & microgame effect.</param>
        /// <param name="completionRatio">How many checkpoints / evaluation zones to be hit out of the total.</param>
        /// <param name="forceTestCheckpoints">Skip over checkpoint dependence when hit testing, such that these checkpoints do not matter.
        /// For instance, if your hit interval matches the canvases resolution then nothing is left to check.
        /// In this case it may be better to disable test checkpoints and check completion based on pixels that match & those that don't after drawing
        /// anytime a hit occurs.</param>
        /// <param name="generateCheckpoints">If true and this canvas has a texture 2d as its main texture, calling this method will generate checkpoints automatically, 
        /// if you would rather have them overwritten in a specific way after initialized, call with false.</param>
        public virtual void Initialize(Color defaultAutofillColor, float completionRatio, bool forceTestCheckpoints, bool generateCheckpoints = true)
        {
            Evaluation.CompleteRatio = completionRatio;
            Evaluation.ForceTestHits = forceTestCheckpoints;
            if (generateCheckpoints)
            {
                Evaluation.GenerateReadableTextureCheckpoints();
            }
            m_DefaultAutofillCanvasTransparency = defaultAutofillColor.a;

            // default background autofill to the given color
            if (null != m_AutofillCanvas)
            {
                m_AutofillCanvas.ApplyCanvasProperties(Evaluation.Canvas);
                m_AutofillCanvas.Clear(defaultAutofillColor);
            }
        }

        /// <summary>
        /// Sets up the tool with all required dependences for tracking the evaluation progression of an area on a renderer.
        /// </summary>
        /// <param name="defaultAutofillColor">The default color to have the pre-filled canvas be, usually transparnet white or similar, for verification & microgame effect.</param>
        /// <param name="generateCheckpoints">If true and this canvas has a texture 2d as its main texture, calling this method will generate checkpoints automatically, 
        /// if you would rather have them overwritten in a specific way after initialized, call with false.</param>
        public virtual void Initialize(Color defaultAutofillColor, bool generateCheckpoints = true)
        {
            Initialize(defaultAutofillColor, Evaluation.CompleteRatio, Evaluation.ForceTestHits, generateCheckpoints);
        }

        /// <summary>
        /// Returns the percentage/decimal value of hits per unique point ids. For instance
        /// if after you have hit 33% with color id [0] and 66% with color id [1] then this will return the list such that
        /// Dictionary[0] = .33f, Dictionary[1] = .66f
        /// Point Id's are currently unique based on color & eraser so when .66f is above, this indicates that you've hit a total of 66% pixels with the brushstroke which is colored [1]
        /// when testing hits & points with this evaluator.
        /// </summary>
        /// <returns>The list of hits per unique color.</returns>
        public virtual Dictionary<object, float> GetPointValues()
        {
            return Evaluation.GetPointValues();
        }

        /// <summary>
        /// Tests a ray between two points for the dependent canvases evaluation and various checkpoint hits,
        /// if the checkpoints are within this ray, which represents the brush thickness & its direction, then
        /// they will be marked as hit, this way repairs can feel fun and under player dependence of direction, instead of just clicking a few buttons.
        /// </summary>
        /// <param name="start">Starting world space coordinate which will be converted to a position on the texture and check any other checkpoints in between from the end coordinate.</param>
        /// <param name="end">Ending world space coordinate which will be converted to a position on the texture to where to stop checking checkpoint hits, then moving onto the next start and end.</param>
        /// <param name="pointID">Integer representing the identification of a checkpoint point value, usually this would represent a color.</param>
        /// <returns>True if any checkpoints were hit, false otherwise.</returns>
        public virtual bool TestHits(Vector3 start, Vector3 end, object pointID = null)
        {
            return Evaluation.TestHits(start, end, pointID);
        }

        /// <summary>
        /// If you want to use an eraser, this is the type of method to call with the erase argument as the pointID.
        /// It determines if any checkpoints were hit by a reverse action, it sets the checkpoint value to false if the pointID matches or if no pointID is provided
        /// then it sets it to false regardless, this is useful for reversing implementations.
        /// </summary>
        /// <param name="start">Starting world space coordinate which will be converted to a position on the texture and check any other checkpoints in between from the end coordinate.</param>
        /// <param name="end">Ending world space coordinate which will be converted to a position on the texture to where to stop checking checkpoint hits, then moving onto the next start and end.</param>
        /// <param name="pointID">Integer representing the identification of a checkpoint point value to reverse, usually represents a color for undo ability.</param>
        /// <returns></returns>
        public virtual bool ReverseHits(Vector3 start, Vector3 end, object pointID = null)
        {
            return Evaluation.ReverseHits(start, end, pointID);
        }

        /// <summary>
        /// This sets all checkpoints to hit regardless of the start and end positions. It bypasses the brush around the checkpoint,
        /// its meant to be a quick completion method to evaluate the checkpoints as hit with the specified pointID, for instance,
        /// presenting the user as having fully hit the checkpoints completing their game successfully.
        /// </summary>
        /// <param name="pointID">The pointID may as well be a color representing the user's completion which can then be calculated via a game manager to which takes priority for reading more colorized checkpoints.</param>
        public virtual void SetHits(object pointID = null)
        {
            Evaluation.SetHits(pointID);
        }

        /// <summary>
        /// Plays the canvas autofill sequence if that feature is enabled through having set a canvas to the condition in the inspector.
        /// </summary>
        public void InitiateCanvasAutofill()
        {
            if (null != m_AutofillCanvas)
            {
                InitializeAutofillValues();
                SimulateDrawing();

                // if we are trying to transition, re-show background by fading its render out 
                if (m_DefaultAutofillCanvasTransparency == 0f)
                {
                    StartCoroutine(FadeAutofillRenderer());
                }
            }
        }

        /// <summary>
        /// I used to re-initialize the autofill canvas in order to have the script work more dynamically, but this caused some issues issues, basically since we make everything transparent during the start of
        /// b ecause alpha 0 caused colliders to be messy with on and off collisions. After this is over we need to fade or re-initialize the canvase
        /// to re-dependency inject this autofill module with the real renderer.
        /// </summary>
        /// <returns>Nothing to process until alpha value is reached, at >= FADE_TIME.</returns>
        protected IEnumerator FadeAutofillRenderer()
        {
            Color rendererColor = m_AutofillCanvas.m_Renderer.material.color;
            rendererColor.a = m_DefaultAutofillCanvasTransparency;
            m_AutofillCanvas.m_Renderer.material.color = rendererColor;

            for (float i = 0; i <= FADE_TIME; i += Time.deltaTime)
            {
                yield return null;
                rendererColor.a = Mathf.LerpUnclamped(m_DefaultAutofillCanvasTransparency, 1f, i / FADE_TIME);
                m_AutofillCanvas.m_Renderer.material.color = rendererColor;
            }

            yield return null;
            rendererColor.a = 1f;
            m_AutofillCanvas.m_Renderer.material.color = rendererColor;
        }

        protected virtual void InitializeAutofillValues()
        {
            m_AutofillMaxWidth = Evaluation.Canvas.CanvasTexture.width;
            m_AutofillMaxHeight = Evaluation.Canvas.CanvasTexture.height;
            // although sometimes checkpoints won't be set if they are slimmer than the brush, the brush is calculated at the same scale
            // and time as the checkpoints are so it is a match no matter what we upate the brush to (the autofill module) as long as its the same brush
            // and canvas renderer of course
            m_AutofillIncrement = Mathf.Max(1f, (m_AutofillCanvas.BrushTexture.width * m_AutofillCanvas.BrushScale * AUTOFILL_INCREMENT_OVERLAP));
        }

        protected virtual void SimulateDrawing()
        {
            FillCanvas();
        }

        /// <summary>
        /// This method is used for the auto-fill parameter and re-uses its render properties for each pass (on re-initialization mainly).
        /// It basically gives the effect of a finished canvas even if no draw has occurred, this is used on startup and also for experiences which give or take away functionality 
        /// on second re-initializations, such as zones that get turned off after the first paint.
        /// </summary>
        protected void FillCanvas()
        {
            // store the position in this variable each loop iteration
            Vector2 truePosition = new Vector2(0, 0);
            Vector2 endPosition = truePosition;
            Vector2 startPosition = truePosition;

            // update the start position to render from
            m_AutofillCanvas.RenderLine(truePosition, startPosition);
            AddGizmoPoint(startPosition, true);

            // toggles the position between x & y
            bool alternatingXYPosition = true;
            IncrementPosition incrementX = IncrementAutofillWidth;
            IncrementPosition incrementY = IncrementAutofillHeight;

            while (startPosition.x < m_AutofillMaxWidth || startPosition.y < m_AutofillMaxHeight)
            {
                endPosition = truePosition;
                truePosition = startPosition;
                startPosition = endPosition;

                // alternatingly increment the y position or the x position, as if we are drawing over ever larger distance x or y until we move the other axis
                // this will effectively start in the 0,0 position, then move positive along the x axis over time until it is reached then we will move positive along the y axis to retain filling
                // a canvas. When complete, the canvas will be drawn ignoring pixels that are smaller than the line width, when done each loop itration toggles this to false, which then assumes the true value
                // because we did a bang against it, this is how we toggle between x and y positive movement over time.
                if (alternatingXYPosition)
                {
                    if (incrementX(ref startPosition))
                    {
                        incrementX = IncrementAutofillHeight;
                    }
                }
                else
                {
                    if (incrementY(ref startPosition))
                    {
                        incrementY = IncrementAutofillWidth;
                    }
                }

                //toggling bool
                alternatingXYPosition = !alternatingXYPosition;

                m_AutofillCanvas.RenderLine(truePosition, startPosition);
                AddGizmoPoint(startPosition, false);
            }
        }

        private bool IncrementAutofillWidth(ref Vector2 position)
        {
            position.x += m_AutofillIncrement;
            if (position.x > m_AutofillMaxWidth)
            {
                position.x = m_AutofillMaxWidth;
                position.y += m_AutofillIncrement;
                return true;
            }
            return false;
        }

        private bool IncrementAutofillHeight(ref Vector2 position)
        {
            position.y += m_AutofillIncrement;
            if (position.y > m_AutofillMaxHeight)
            {
                position.y = m_AutofillMaxHeight;
                position.x += m_AutofillIncrement;
                return true;
            }
            return false;
        }

        private void AddGizmoPoint(Vector3 position, bool cleanList = false)
        {
        }
        #endregion
    }
}
