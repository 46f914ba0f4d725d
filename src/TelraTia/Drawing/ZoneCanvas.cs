/*
 * Extends the touch canvas with a zone map texture. Each stroke samples the map's green channel at
 * its starting point and passes that value to the brush shader. SetDrawingZones installs the map
 * on the outline renderer and the canvas material, and gives the zone brush shader the map size.
 * The brush updates happen only when the camera's brush material uses the named zone shader.
 */
using UnityEngine;

namespace TelraTia.Drawing
{
    public class ZoneCanvas : TouchableCanvas
    {
        [Header("Zones")]
        [SerializeField]
        protected Texture2D m_Zones;
        [SerializeField]
        protected Renderer m_ZonesRenderer;
        [SerializeField]
        protected Shader m_OutlineShader;

        protected float m_CurrentZoneGreenValue;

        private const string ZONE_BRUSH_SHADER_NAME = "TelraTia/Drawing Brushes/Zones";
        private const string ZONE_BRUSH_PROPERTY_WIDTH = "_TexWidth";
        private const string ZONE_BRUSH_PROPERTY_HEIGHT = "_TexHeight";
        private const string ZONE_BRUSH_PROPERTY_CURRENT = "_CurrentZone";
        private const string PROPERTY_SOURCE_TEXTURE = "_SrcTex";

        public float CurrentZoneGreenValue
        {
            get
            {
                return m_CurrentZoneGreenValue;
            }
            set
            {
                m_CurrentZoneGreenValue = value;
            }
        }

        /// <summary>
        /// Builds a new outline material from m_OutlineShader on every call. The same texture
        /// becomes the outline's main texture and the canvas material's _SrcTex. The width and
        /// height are passed only when the zone brush shader is active, so a later change of brush
        /// misses them.
        /// </summary>
        public void SetDrawingZones(Texture2D zones)
        {
            m_Zones = zones;
            m_ZonesRenderer.material = new Material(m_OutlineShader);
            m_ZonesRenderer.material.mainTexture = zones;
            m_Renderer.material.SetTexture(PROPERTY_SOURCE_TEXTURE, zones);

            if (m_CanvasCamera != null && m_CanvasCamera.BrushMaterial != null && m_CanvasCamera.BrushMaterial.shader.name == ZONE_BRUSH_SHADER_NAME)
            {
                m_CanvasCamera.BrushMaterial.SetFloat(ZONE_BRUSH_PROPERTY_WIDTH, m_Zones.width);
                m_CanvasCamera.BrushMaterial.SetFloat(ZONE_BRUSH_PROPERTY_HEIGHT, m_Zones.height);
            }
        }

        /// <summary>
        /// When the source is also a ZoneCanvas, its zone map, outline renderer and shader are
        /// taken by reference, so both canvases share the same objects.
        /// </summary>
        public override void ApplyCanvasProperties(Canvas originalCanvas)
        {
            base.ApplyCanvasProperties(originalCanvas);

            if (originalCanvas is ZoneCanvas)
            {
                ZoneCanvas zoneCanvasInstance = originalCanvas as ZoneCanvas;
                m_Zones = zoneCanvasInstance.m_Zones;
                m_ZonesRenderer = zoneCanvasInstance.m_ZonesRenderer;
                m_OutlineShader = zoneCanvasInstance.m_OutlineShader;
            }
        }

        /// <summary>
        /// Uses the texture-space start point, truncated to whole pixels, to read the zone's green
        /// value. Pixel coordinates outside the map follow the texture's wrap mode. The map must be
        /// CPU-readable for GetPixel. The value is read only at touch start and otherwise set only
        /// by the public setter, so the whole stroke keeps the zone where it began.
        /// </summary>
        protected override void OnTouchBegan(Vector2 position)
        {
            base.OnTouchBegan(position);
            m_CurrentZoneGreenValue = m_Zones.GetPixel((int)position.x, (int)position.y).g;

            if (m_CanvasCamera != null && m_CanvasCamera.BrushMaterial != null && m_CanvasCamera.BrushMaterial.shader.name == ZONE_BRUSH_SHADER_NAME)
            {
                m_CanvasCamera.BrushMaterial.SetFloat(ZONE_BRUSH_PROPERTY_CURRENT, m_CurrentZoneGreenValue);
            }
        }
    }
}
