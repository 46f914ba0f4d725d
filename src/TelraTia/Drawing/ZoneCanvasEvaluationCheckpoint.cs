using UnityEngine;

namespace TelraTia.Drawing
{
    /// <summary>
    /// This is the zone checkpoint implementation which for any given checkpoint, sits within a zone color.
    /// This checkpoint is extended for zone use when using the ZoneCanvasEvaluation.
    /// However, the checkpoint itself simply hold a value for a color and leaves the checkpoint comparison up to the evaluation.
    /// </summary>
    public class ZoneCanvasEvaluationCheckpoint : CanvasEvaluationCheckpoint
    {
        #region Variables
        protected float m_ZoneGreenValue = 1f;
        #endregion

        #region Constructor
        public ZoneCanvasEvaluationCheckpoint(Vector2 position, float zoneGreenValue) : base (position)
        {
            m_ZoneGreenValue = zoneGreenValue;
        }
        #endregion

        #region Accessors
        public float ZoneGreenValue
        {
            get
            {
                return m_ZoneGreenValue;
            }
        }
        #endregion
    }
}
