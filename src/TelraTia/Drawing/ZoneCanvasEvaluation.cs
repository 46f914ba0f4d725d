using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.Drawing
{
    /// <summary>
    /// This handles the evaluation where we are testing zones amongst an evaluation / checkpoint strutcuture.
    /// Using this with a zone canvas will ensure hit compatibility with only the zone that is currently supposed to be evaluated for hits to pass.
    /// This evaluation pertains to the zone canvas which tests the color of the authoring zone texture and not the checkpoints on a checkpoint by checkpoint basis.
    /// In that, the texture authored in the exact same way as you would for zones:
    /// 
    /// Color Type == (Green Is HitColor)
    /// 
    /// For each zone you create in your texture or zone canvas, do not re-use any shade of green, this is because we are not using the red or blue channels which
    /// some drawing applications tend to use for alphas or blurs around borders. Instead they are always full 255 (if not you are freaking doing it wrong, or your drawing app uses the entire spectrum e.g.,
    /// which ensures your prefix decimals extend all the way to the end, or the color fades all the way to the edge, etc.) is something we ignore.
    /// Instead we are authoring each color through the green channel, that way each that is unique is our identifier for ensuring hits are only passed to the checkpoints that are in our scope.
    /// Then for the collider we are assigning that same color to the zone canvas's zone green value such that they can be compared.
    /// 
    /// There is no need to ensure you have a corresponding zone for each color, but rather each unique shade of green you create for some color.
    /// This is set manually on a per collider, colider basis by setting the zone green value inspector property for each ZoneCanvas.
    /// 
    /// Only one zone is every evaluated per strokes and texture each time which is the currently active zone.
    /// </summary>
    public class ZoneCanvasEvaluation : CanvasEvaluation
    {
        #region Variables
        private const float ZONE_GREEN_VALUE_EPSILON = .0038f; //tune if required... too high or too slow will not work smoothly, this will encapsualte a range of GreenValues and count them as the same.
        protected Texture2D m_ZoneTexture;
        protected List<float> m_AllZoneGreenValues = new List<float>();
        #endregion

        #region Accessors
        public IList<float> AllZoneGreenValues
        {
            get
            {
                return m_AllZoneGreenValues.AsReadOnly();
            }
        }

        protected ZoneCanvas ZoneCanvas
        {
            get
            {
                return (m_Canvas == null) ? null : m_Canvas as ZoneCanvas;
            }
        }

        protected Texture2D ZoneTexture
        {
            get
            {
                if (m_ZoneTexture == null)
                {
                    m_ZoneTexture = (m_TextureRenderer.material.GetTexture(m_TextureName) as Texture2D);
                }
                return m_ZoneTexture;
            }
        }
        #endregion

        #region Methods
        public override void GenerateCheckpoints()
        {
            m_AllZoneGreenValues.Clear();
            base.GenerateCheckpoints();
        }

        public override void GenerateReadableTextureCheckpoints(Renderer objectRenderer, string textureName = "_MainTex", bool ignoreTiling = false, bool deleteOldPoints = true)
        {
            m_AllZoneGreenValues.Clear();
            base.GenerateReadableTextureCheckpoints(objectRenderer, textureName, ignoreTiling, deleteOldPoints);
        }

        public override void GenerateDynamicCheckpoints(GameObject source, int layer = -1)
        {
            m_AllZoneGreenValues.Clear();
            base.GenerateDynamicCheckpoints(source, layer);
        }

        protected override bool IsValidTexturePixel(Color pixel)
        {
            return base.IsValidTexturePixel(pixel) && pixel.g > 0f;
        }

        protected override CanvasEvaluationCheckpoint CreateCheckpoint(Vector2 worldPosition, Vector2 textureCoord)
        {
            if (ZoneTexture != null)
            {
                float zoneGreenValue = ZoneTexture.GetPixel((int)textureCoord.x, (int)textureCoord.y).g;
                if (!m_AllZoneGreenValues.Contains(zoneGreenValue))
                {
                    m_AllZoneGreenValues.Add(zoneGreenValue);
                }

                return new ZoneCanvasEvaluationCheckpoint(worldPosition, zoneGreenValue);
            }
            return base.CreateCheckpoint(worldPosition, textureCoord);
        }

        protected override bool IsCheckpointHit(CanvasEvaluationCheckpoint checkpoint, Vector2 hitPosition, float squareMagnitudeBrushRadius, object pointID)
        {
            if (IsCheckpointAValidHit(checkpoint))
            {
                return base.IsCheckpointHit(checkpoint, hitPosition, squareMagnitudeBrushRadius, pointID);
            }
            return false;
        }

        protected override bool IsCheckpointAValidHit(CanvasEvaluationCheckpoint checkpoint)
        {
            bool validHit = base.IsCheckpointAValidHit(checkpoint);
            if (this.ZoneCanvas != null && checkpoint is ZoneCanvasEvaluationCheckpoint)
            {
                validHit &= Mathf.Abs(((checkpoint as ZoneCanvasEvaluationCheckpoint).ZoneGreenValue) - (this.ZoneCanvas.CurrentZoneGreenValue)) < ZONE_GREEN_VALUE_EPSILON;
            }
            return validHit;
        }
        #endregion
    }
}
