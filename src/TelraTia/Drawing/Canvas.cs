/*
 * Exposes a drawable surface whose strokes are rasterized by a companion CanvasCamera that Awake
 * creates and OnDestroy destroys. Callers feed successive input points to RenderSmoothLine or
 * RenderLine. Smoothing bends long, moderately turning moves into quadratic Bezier pieces and
 * tracks the stroke's heading in two direction vectors, which ResetRenderSmoothLine zeroes between
 * strokes. RenderLine turns a segment into evenly spaced stamp positions in a static buffer shared
 * by all canvases and hands it to the camera, which stamps the brush into the render texture.
 * Setters and brush settings forward to the camera when it exists, and otherwise only store the
 * value.
 */
using UnityEngine;
using TelraTia.Math;
using System;

namespace TelraTia.Drawing {
	public class Canvas : SubjectObserver {
		private const float BEZIER_EXTRAPOLATION_RATIO = 0.5f;
		private const int BEZIER_SUBDIVISION = 10;
		/// <summary>
		/// Straight moves shorter than this leave the tracked headings unchanged, so small jitters
		/// don't redirect the next curve.
		/// </summary>
		private const float MIN_DIRECTION_DISTANCE = 2f;

		/// <summary>
		/// Moves at least this long can be smoothed, and the curve is cut into distance / this many
		/// pieces, so 35 units gives 3 pieces.
		/// </summary>
		private const float AVERAGE_BEZIER_SEGMENT_LENGTH = 10f;
		/// <summary>
		/// Weight for blending the new and previous headings into the control point direction; 0.5
		/// takes the angle midway between them.
		/// </summary>
		private const float CONTROL_POINT_LERP_RATIO = 0.5f;
		
#region Public Variables
		[Header("Canvas")]
		public Renderer m_Renderer;
		
		[SerializeField]
		protected RenderTexture m_RenderTexture;
		/// <summary>
		/// When true, the camera allocates its own target texture of m_CanvasSize by m_Height; when
		/// false, it renders into m_RenderTexture as assigned.
		/// </summary>
		public bool m_CreateCanvasTexture = true;
		public bool m_AllowReadWriteOnCanvasTexture;
		[SerializeField]
		protected RenderTextureFormat m_RenderTextureFormat = RenderTextureFormat.ARGB32;

		[SerializeField]
		protected Color m_CanvasColor = Color.white;
		/// <summary>
		/// Zero means the canvas is square, because the camera then uses m_CanvasSize for the
		/// height too.
		/// </summary>
		[NonNegative]
		public int m_Height;
		protected CanvasCamera m_CanvasCamera;
		
		[Header("Brush")]
		public eBrushMode m_BrushMode;
		[SerializeField]
		protected Texture2D m_BrushTexture;
		[SerializeField]
		protected Material m_CustomBrush;
		[SerializeField]
		protected bool m_RotateBrush;

		/// <summary>
		/// Stamp positions as interleaved x, y pairs, allocated lazily by RenderLine and shared by
		/// every Canvas instance; it is passed to the camera by reference.
		/// </summary>
		protected static float[] m_VertexBuffer;
#endregion

#region Editor
		[Header("Size")]
		[NonNegative, DisplayName("Width")]
		public int m_CanvasSize = 512;

		public bool m_UseSmoothLine = true;

		[SerializeField]
		protected Color m_BrushColor = Color.red;
		[SerializeField]
		protected float m_BrushScale = 1f;
		/// <summary>
		/// Distance in texture pixels between successive brush stamps along a line; RenderLine
		/// treats values below 1 as 1.
		/// </summary>
		public int m_BrushPixelStep = 3;
#endregion
		/// <summary>
		/// Heading state for the parameterless RenderSmoothLine: the tangent at the end of the last
		/// curve and the last straight direction. Vector2.zero means no stroke is in progress.
		/// </summary>
		protected Vector2 m_BezierLastDirection = Vector2.zero;
		protected Vector2 m_LastDirection = Vector2.zero;

		/// <summary>
		/// Capacity of m_VertexBuffer in points. RenderLine doubles it when it is full, and because
		/// the field is static the growth applies to all canvases.
		/// </summary>
		protected static int m_VertexMax = 64;
		
		protected enum eAttrib {
			ATTRIB_VERTEX,
			NUM_ATTRIBS
		};

		public enum eBrushMode { BLEND, ERASE };
		
#region Public Properties

		/// <summary>
		/// Gets or sets the canvas texture.
		/// </summary>
		/// <value>The canvas texture.</value>
		public RenderTexture CanvasTexture {
			// Once the camera exists, its target texture is the one actually drawn into, so it
			// takes precedence over the serialized field.
			get {
				return m_CanvasCamera != null ? m_CanvasCamera.RenderTexture : m_RenderTexture;
			}
			// Assigning a texture retargets the camera and clears the new texture to CanvasColor.
			set {
				m_RenderTexture = value;
				UpdateCanvasRenderTexture();
			}
		}

		public Texture2D BrushTexture {
			get {
				return m_BrushTexture;
			}
			set {
				m_BrushTexture = value;
				UpdateBrushTexture();
			}
		}

		public Color BrushColor {
			get {
				return m_BrushColor;
			}
			set {
				m_BrushColor = value;
				UpdateBrushColor();
			}
		}

		public float BrushScale {
			get {
				return m_BrushScale;
			}
			set {
				m_BrushScale = value;
				UpdateBrushTexture();
			}
		}

		public Color CanvasColor {
			get {
				return m_CanvasColor;
			}
		}

		public RenderTextureFormat RenderTextureFormat {
			get {
				return m_RenderTextureFormat;
			}
		}

		public RenderTexture RenderTexture { 
			get {
				return m_RenderTexture;
			}
		}

		public Material CustomBrush {
			get {
				return m_CustomBrush;
			}
		}
#endregion

		/// <summary>
		/// The camera must be created first, because SwitchBrushMode and EnableBrushRotation only
		/// reach the camera once it exists; these calls push the serialized mode and rotation into
		/// it. CanvasCamera.Initialize reads m_Renderer, the size fields and the brush fields, so
		/// those must be set before Awake runs.
		/// </summary>
		protected virtual void Awake() {
			m_CanvasCamera = CanvasCamera.CreateInstance(this);

			SwitchBrushMode(m_BrushMode);
			EnableBrushRotation(m_RotateBrush);
		}

		/// <summary>
		/// The camera is hidden and kept across scene loads, so it is not removed along with this
		/// object unless it is destroyed here.
		/// </summary>
		protected override void OnDestroy() {
			base.OnDestroy();

			// Destroy the camera that has been auto-generated for this script.
			if(m_CanvasCamera != null && m_CanvasCamera.gameObject != null) {
				Destroy(m_CanvasCamera.gameObject);
			}

			m_BrushTexture = null;
			m_Renderer = null;
		}

        public static RenderTexture CreateCanvasTexture(int width, int height, bool allowReadWrite) {
			RenderTexture canvasTexture = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);

			return canvasTexture;
        }

        /// <summary>
        /// Convenience helper method for creating the underlying canvas render texture.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static RenderTexture CreateCanvasTexture(int width, int height) {
            RenderTexture canvasTexture = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);

            return canvasTexture;
        }

        /// <summary>
        /// Unlike the other overloads, this one lets the caller choose the format; all three create
        /// textures without a depth buffer.
        /// </summary>
        public static RenderTexture CreateCanvasTexture(int width, int height, RenderTextureFormat format) {
            RenderTexture canvasTexture = new RenderTexture(width, height, 0, format);

            return canvasTexture;
        }

		/// <summary>
		/// Switch the render mode of the brush.
		/// </summary>
		/// <param name="newMode">New render mode.</param>
		public void SwitchBrushMode(eBrushMode newMode) {
			if(m_CanvasCamera != null) {
				m_CanvasCamera.SetBrushMode(newMode);
			}

			m_BrushMode = newMode;
		}

		/// <summary>
		/// Enable/Disable brush rotation
		/// </summary>
		/// <param name="enabled"></param>
		public void EnableBrushRotation(bool enabled) {
			if(m_CanvasCamera != null) {
				m_CanvasCamera.EnableBrushRotation(enabled);
			}

			m_RotateBrush = enabled;
		}

        public virtual void Clear() {
			if(m_CanvasCamera != null) {
				m_CanvasCamera.Clear();
			}
        }

		public virtual void Clear(Color color) {
			if(m_CanvasCamera != null) {
				m_CanvasCamera.Clear(color);
			}
		}

		/// <summary>
		/// Renders a line that is smoothed with the previous direction.
		/// </summary>
		/// <param name="start"></param>
		/// <param name="end"></param>
		public virtual void RenderSmoothLine(Vector2 start, Vector2 end) {
			// Uses and updates the canvas's own heading state, so consecutive calls continue one
			// stroke until ResetRenderSmoothLine is called.
			RenderSmoothLine(start, end, ref m_BezierLastDirection, ref m_LastDirection);
		}
       
		/// <summary>
		/// Takes the heading state by reference, so a caller can keep separate state for each
		/// stroke it tracks.
		/// </summary>
		public virtual void RenderSmoothLine(Vector2 start, Vector2 end, ref Vector2 bezierLastDirection,
			ref Vector2 lastDirection)
        {
            float distance = Vector2.Distance(start, end);
            Vector2 currentDirection = (end - start).normalized;
            bool isRenderedSmoothly = false;

            // A zero heading marks a new stroke. Seeding both directions with the current one
            // makes the dot product 1, so the first segment is drawn straight.
            if (bezierLastDirection == Vector2.zero) {
                bezierLastDirection = currentDirection;
                lastDirection = currentDirection;
            }

            if (distance >= AVERAGE_BEZIER_SEGMENT_LENGTH) {
                float halfDistance = Vector2.Distance(start, end) * 0.5f;

                // Verify that motion is neither backwards (Dot product < -0.3)	or straight (Dot product == 1).
				float dot = Vector2.Dot(lastDirection, currentDirection);
                // Smoothing applies only to turns. A dot of 0.985 or more is nearly straight and
                // -0.3 or less is a sharp reversal; both fall through to a plain line.
                if (dot > -0.3f && dot < 0.985f) {
                    float lastAngle = Mathf.Atan2(bezierLastDirection.y, bezierLastDirection.x) * Mathf.Rad2Deg;
                    float curAngle = Mathf.Atan2(currentDirection.y, currentDirection.x) * Mathf.Rad2Deg;
                    // 0:last direction, 1:current direction.
                    float lerpRatio = CONTROL_POINT_LERP_RATIO;
                    // LerpAngle blends along the shorter arc, so headings of 350 and 10 degrees
                    // give 0, not 180.
                    float angleToUseRad = Mathf.LerpAngle(curAngle, lastAngle, lerpRatio) * Mathf.Deg2Rad;

                    Vector2 directionToUse = new Vector2(Mathf.Cos(angleToUseRad), Mathf.Sin(angleToUseRad));
                    // The control point sits half the segment length from start along the blended
                    // heading, which bends the curve toward where the previous piece was going.
                    Vector2 controlPoint = start + directionToUse * halfDistance;

                    // Truncation means a 25-unit move gives 2 pieces; distance is at least 10
                    // here, so there is always at least one piece.
                    int segmentsOfBezier = (int)(distance / AVERAGE_BEZIER_SEGMENT_LENGTH);
                    Vector2 lastPoint = start;
                    for (int k = 1; k <= segmentsOfBezier; k++) {
                        Vector2 point = Bezier.Quadratic(k / (float)segmentsOfBezier, start, controlPoint, end);
                        RenderLine(lastPoint, point);
                        lastPoint = point;
                    }

                    // The curve's tangent at end points from the control point to end; storing it
                    // lets the next curve join without a corner.
                    bezierLastDirection = (end - controlPoint).normalized;
                    lastDirection = currentDirection;
                    isRenderedSmoothly = true;
                }
            }
            // Straight fallback. The headings are only updated for moves of at least
            // MIN_DIRECTION_DISTANCE, so a 1-unit move keeps the previous heading.
            if (!isRenderedSmoothly) {
                RenderLine(start, end);
                if (distance >= MIN_DIRECTION_DISTANCE) {
                    bezierLastDirection = currentDirection;
                    lastDirection = currentDirection;
                }
            }
        }

        public virtual void RenderLine(Vector2 start, Vector2 end) {
            if (m_VertexBuffer == null) {
                // Sized at eight floats for each of m_VertexMax points, though each point occupies
                // two.
                m_VertexBuffer = new float[m_VertexMax * 2 * 4];
            }

            int vertexCount = 0;
            float distance = (float)Mathf.Sqrt((end.x - start.x) * (end.x - start.x) +
                (end.y - start.y) * (end.y - start.y));
            int MaxPointsDrawn = Mathf.Clamp(m_BrushPixelStep, 1, Int32.MaxValue);

            // For a 10-pixel segment with step 3, ceil(10/3) = 4 stamps fall at 0, 0.25, 0.5 and
            // 0.75 of the way. The end itself is never emitted, so in a Bezier chain each piece's
            // end is stamped as the next piece's start. A zero-length segment still yields one
            // stamp at start.
            int numSteps = Mathf.Max(Mathf.CeilToInt(distance / MaxPointsDrawn), 1);

            for (int s = 0; s < numSteps; ++s) {
                // Doubling before writing keeps the buffer large enough for any step count;
                // Array.Resize keeps the points already written.
                if (vertexCount == m_VertexMax) {
                    m_VertexMax *= 2;
                    Array.Resize(ref m_VertexBuffer, m_VertexMax * 2 * 4);
                }

                m_VertexBuffer[2 * vertexCount] = start.x + (end.x - start.x) * ((float)s / (float)numSteps);
                m_VertexBuffer[2 * vertexCount + 1] = start.y + (end.y - start.y) * ((float)s / (float)numSteps);

                ++vertexCount;
            }

			// Without a camera, the positions are computed but nothing is drawn.
			if(m_CanvasCamera != null) {
				m_CanvasCamera.RenderLine(m_VertexBuffer, vertexCount);
			}
        }

        /// <summary>
        /// Converts a world position to the position that is closest to it in the texture that is rendered on the
        /// drawable canvas.
        /// </summary>
        /// <param name="worldPosition"></param>
        /// <param name="camera"></param>
        /// <param name="isInsideTexture"></param>
        /// <returns></returns>
        public Vector2 WorldPositionToTexturePosition(Vector3 worldPosition, Camera camera, ref bool isInsideTexture) {
			// The texture size comes from the renderer's main texture, which
			// CanvasCamera.Initialize points at the canvas render texture.
			return DrawingHelper.WorldPositionToTexturePosition(worldPosition, camera, ref isInsideTexture, m_Renderer.material.mainTexture.width,
				m_Renderer.material.mainTexture.height, m_Renderer.material.mainTextureScale, m_Renderer);
        }

        /// <summary>
        /// This can be overwritten in any inherited or derived class.
        /// </summary>
        [Obsolete("This method is no longer used after switching to Unity GL.")]
        public virtual void RefreshTexture() {
            return;
        }

		/// <summary> 
		/// Applies the canvas properties of the original canvas to this canvas.
		/// </summary>
		/// <param name="originalCanvas">Original canvas.</param>
		public virtual void ApplyCanvasProperties(Canvas originalCanvas) {
			m_CanvasSize = originalCanvas.m_CanvasSize;
			// The original's material is copied into a new Material, so later changes to either
			// one don't affect the other.
			m_Renderer.material = new Material(originalCanvas.m_Renderer.material);
			// Going through the CanvasTexture setter retargets the camera to the new ARGB32
			// texture and clears it, so this canvas starts blank rather than with the original's
			// drawing.
			CanvasTexture = CreateCanvasTexture(originalCanvas.CanvasTexture.width, originalCanvas.CanvasTexture.height);

            m_Renderer.transform.localScale = originalCanvas.m_Renderer.transform.localScale;
		}

		/// <summary>
		/// Returns a newly allocated Texture2D copy of the current render texture, or null before
		/// the camera exists.
		/// </summary>
		public Texture2D GetTexture2D() {
			if(m_CanvasCamera != null) {
				return m_CanvasCamera.GetTexture2D();
			}

			return null;
		}

		/// <summary>
		/// On the camera, this also switches back to the standard brush shader and turns brush
		/// rotation off.
		/// </summary>
		public void SetBrushColor(Color color) {
			BrushColor = color;
        }

		/// <summary>
		/// Sets the highlight, base and outline color of the brush.  Only used in conjunction with
		/// drawing brushes that take these values into account in the shader.
		/// </summary>
		/// <param name="highlightColor">Highlight color.</param>
		/// <param name="baseColor">Base color.</param>
		/// <param name="outlineColor">Outline color.</param>
		public void SetBrushColor(Color highlightColor, Color baseColor, Color outlineColor) {
			// The camera switches to the highlighted-colour shader and turns rotation on,
			// overriding any earlier EnableBrushRotation call.
			if(m_CanvasCamera != null) {
				m_CanvasCamera.SetBrushColor(highlightColor, baseColor, outlineColor);
			}
        }
        
#region Protected
		/// <summary>
		/// Can be overriden.
		/// </summary>
		protected virtual void OnDraw() {
        }

		/// <summary>
		/// Call this between strokes: zeroed headings make the next RenderSmoothLine start straight
		/// instead of curving from the previous stroke.
		/// </summary>
		protected void ResetRenderSmoothLine() {
			ResetRenderSmoothLine(ref m_BezierLastDirection, ref m_LastDirection);
		}

		protected void ResetRenderSmoothLine(ref Vector2 bezierLastDirection, ref Vector2 lastDirection) {
			bezierLastDirection = Vector2.zero;
			lastDirection = Vector2.zero;
		}

		/// <summary> 
		/// Sets the uniform ids before rendering.
		/// </summary>
		[Obsolete("This method is no longer used after switching to Unity GL.")]
		protected virtual void SetupUniforms() {
		}

		protected virtual void UpdateBrushTexture() {
			if(m_CanvasCamera != null) {
				m_CanvasCamera.UpdateBrushTexture();
			}
		}

		protected virtual void UpdateBrushColor() {
			if(m_CanvasCamera != null) {
				m_CanvasCamera.SetBrushColor(m_BrushColor);
			}
		}

		protected virtual void UpdateCanvasRenderTexture() {
			if(m_CanvasCamera != null) {
				m_CanvasCamera.UpdateCanvasRenderTexture(m_RenderTexture);
			}
		}
		
        /// <summary> 
		/// Updates the texture that drawing occurs on.
		/// </summary>
		[Obsolete("This method is no longer used after switching to Unity GL.")]
		protected virtual void UpdateCanvasTexture() {
		}
        #endregion

        #region Private
        [Obsolete("This method is no longer used after switching to Unity GL.")]
        protected virtual void UpdateModelViewProjectionMatrix() {
        }
        #endregion
    }
}
