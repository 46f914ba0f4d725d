using UnityEngine;

namespace TelraTia.Drawing
{
    public class CanvasEvaluationCheckpoint
    {
        #region Variables
        private const float GIZMO_CHECKPOINT_SIZE = 2.0f;
        private static readonly Vector3 GIZMO_CHECKPOINT_SCALE = new Vector3(2.0f, 2.0f, 2.0f);

        protected Vector2 m_Position;
        protected bool m_IsHit = false;
        protected object m_PointID;
        #endregion

        #region Constructor
        public CanvasEvaluationCheckpoint(Vector2 position)
        {
            m_Position = position;
        }
        #endregion

        #region Accessors
        /// <summary>
        /// Determines if the checkpoint has been hit or not, can be overridden in sub-classes to relay additional strategies.
        /// </summary>
        public bool IsHit
        {
            get
            {
                return m_IsHit;
            }
        }

        /// <summary>
        /// The world position of the checkpoint or the local position on the texture.
        /// </summary>
        public Vector2 Position
        {
            get
            {
                return m_Position;
            }
            set
            {
                m_Position = value;
            }
        }

        public object PointID
        {
            get
            {
                return m_PointID;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Evaluates the checkpoint through some external method or just by setting this value. This is the method that should be called by external bits of code to flag a checkpoint as hit.
        /// </summary>
        /// <param name="pointID">A value, perhaps a color, which determines this flag's identity in the overall group or image the checkpoint is a part of.</param>
        public virtual void SetHit(object pointID)
        {
            m_IsHit = true;
            m_PointID = pointID;
        }

        /// <summary>
        /// Evaluates the checkpoint through some external method or just by setting this value. This is the method that should be called by external bits of code to flag a checkpoint as hit or reversed for different strategies.
        /// </summary>
        /// <param name="isHit">What the checkpoint should evaluate, typically this is true, but there are methods such as un-evaluating a checkpoint to have never been evaluated, where you would call this method with false</param>
        /// <param name="pointID">A value, perhaps a color, which determines this flag's identity in the overall group or image the checkpoint is a part of.</param>
        public virtual void SetHit(bool isHit, object pointID)
        {
            m_IsHit = isHit;
            m_PointID = pointID;
        }

        /// <summary>
        /// Tests whether or not the checkpoint's point is within the radius of the brush to fill it, this method represents the stroke by which the checkpoint evaluates hit if the textureRay is within it.
        /// </summary>
        /// <param name="hitPosition">The brush ray position which is pixel dependent.</param>
        /// <param name="squareMagnitudeRadius">The radius of the brush, squared, for faster distance checking.</param>
        /// <param name="pointID">[optional] The id to assign if the point is hit, often times this should be left null unless you have a color based game, then your id could be the color of the brush.</param>
        /// <returns>True, if hit did occur both currently and in the past, if its currently out of the brush this stull will still returh true if it was hit in the past.</returns>
        public virtual bool TestHit(Vector2 hitPosition, float squareMagnitudeRadius, object pointID)
        {
            if ((m_Position - hitPosition).sqrMagnitude <= squareMagnitudeRadius)
            {
                m_IsHit = true;
                m_PointID = pointID;
            }
            return m_IsHit;
        }

        /// <summary>
        /// Resets the checkpoint collision status.
        /// </summary>
        public virtual void Reset()
        {
            m_IsHit = false;
        }

        /// <summary>
        /// Draws the gizmos for this checkpoint for a given gizmos context, if you would like to customize this over-ride it.
        /// </summary>
        public virtual void DrawGizmos()
        {
            Gizmos.DrawCube(new Vector3(m_Position.x, m_Position.y, -(GIZMO_CHECKPOINT_SIZE)), GIZMO_CHECKPOINT_SCALE);
        }
        #endregion
    }
}
