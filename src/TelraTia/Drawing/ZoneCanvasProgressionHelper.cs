using UnityEngine;
using System.Collections.Generic;

namespace TelraTia.Drawing
{
    /// <summary>
    /// Provides the zone checkpoint bootstrap on top of the basic evaluation, the descendent class of the basic evaluation is ZoneCanvasEvaluation.
    /// If your autofill canvas is a zone canvas, then this will iterate the various colors and zones such that all zones will be fully populated by default
    /// because it will sync each unique ZoneGreenValue on the respective checkpoint with the autofill zone canvas as a hit for all checkpoints of that type to autofill.
    /// </summary>
    [RequireComponent(typeof(ZoneCanvasEvaluation))]
    public class ZoneCanvasProgressionHelper : CanvasProgressionHelper
    {
        #region Accessors
        protected ZoneCanvasEvaluation ZoneEvaluation
        {
            get
            {
                return Evaluation as ZoneCanvasEvaluation;
            }
        }
        #endregion

        #region Methods
        protected override void SimulateDrawing()
        {
            if (m_AutofillCanvas is ZoneCanvas)
            {
                ZoneCanvas zoneCanvas = m_AutofillCanvas as ZoneCanvas;
                IList<float> allZoneGreenValues = ZoneEvaluation.AllZoneGreenValues;

                if (allZoneGreenValues.Count > 0)
                {
                    for (int i = 0; i < allZoneGreenValues.Count; i++)
                    {
                        zoneCanvas.CurrentZoneGreenValue = allZoneGreenValues[i];
                        FillCanvas();
                    }
                    return;
                }
            }
            base.SimulateDrawing();
        }
        #endregion
    }
}
