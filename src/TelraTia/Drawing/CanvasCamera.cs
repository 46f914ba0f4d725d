/*
 * Renders brush stamps into a canvas's render texture with a hidden, disabled camera that draws
 * nothing from the scene and renders only on demand. Canvas.RenderLine passes an array of x, y
 * stamp positions to RenderLine, which renders the camera once. OnPostRender then draws one
 * textured quad per position in pixel coordinates, once for each pass of the brush material, and
 * resets the count. Because the clear flags stay at Nothing after Clear, stamps accumulate across
 * renders until the next Clear. The colour setters swap between a standard and a
 * highlighted-colour shader and toggle a pseudo-random rotation that depends on each stamp's
 * position.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace TelraTia.Drawing {
    /// <summary>
    /// Controls a camera that renders all drawing simulateously to a render texture on a drawable canvas.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class CanvasCamera : MonoBehaviour {
		private const string CANVAS_CAMERA_NAME = "CanvasCamera({0})";
        private const string MAIN_TEXTURE_PROPERTY_NAME = "_MainTex";
        private static readonly Vector2 ARBITRARY_POSITION = new Vector2(12.9898f, 78.233f);
		private const string DRAWING_BRUSH_SHADER = "TelraTia/Drawing Brushes/Standard";
		private const string GLITTER_BRUSH_SHADER = "TelraTia/Drawing Brushes/Highlighted Color";

        /// <summary>
        /// Holds a reference to the caller's buffer, not a copy; only the first m_VertexCount pairs
        /// are valid.
        /// </summary>
        protected float[] m_VertexData;
        protected int m_VertexCount;
        protected Material m_BrushMaterial;

        private Canvas m_Canvas;
        private Camera m_Camera;

        private Matrix4x4 m_RotationMatrix;
        private bool m_RotateBrush;
        /// <summary>
        /// Last computed stamp size; it keeps its previous value, initially zero, while there is no
        /// brush texture.
        /// </summary>
        private Vector2 m_Size;

        private Vector2 Size {
            get {
                if(m_Canvas != null && m_BrushMaterial != null && m_BrushMaterial.mainTexture != null) {
                    // Stamps are the brush texture's pixel size times BrushScale, so a 32x32
                    // texture at scale 1.5 draws 48x48 quads.
                    m_Size.x = m_BrushMaterial.mainTexture.width * m_Canvas.BrushScale;
                    m_Size.y = m_BrushMaterial.mainTexture.height * m_Canvas.BrushScale;
                }

                return m_Size;
            }
        }

		public RenderTexture RenderTexture {
			get {
				return m_Camera.targetTexture;
			}
		}

		public Material BrushMaterial {
			get {
				return m_BrushMaterial;
			}
		}

        protected virtual void Awake() {
            InitializeRotationMatrix();
        }

        protected virtual void OnPostRender() {
            // Clear also triggers renders, and with the count at zero those renders skip stamping.
            if(m_VertexData == null || m_BrushMaterial == null || m_VertexCount == 0) {
                return;
            }

            GL.PushMatrix();
            // The pixel matrix lets the stamp coordinates map directly to render texture pixels.
            GL.LoadPixelMatrix();
            
			// Each pass draws the quads with its own settings.
			for(int pass = 0; pass < m_BrushMaterial.passCount; pass++) {
				m_BrushMaterial.SetPass(pass);

				GL.Begin(GL.QUADS);

				// i walks the interleaved pairs: for 3 stamps it takes 0, 2 and 4, reading x at i
				// and y at i + 1.
				for(int i = 0; i < m_VertexCount * 2 - 1; i += 2) {
					Vector3 position = new Vector3(m_VertexData[i], m_VertexData[i + 1], 0f);

					DrawQuad(position, Size, m_RotateBrush);
				}

				GL.End();
			}
            GL.PopMatrix();

			// Reset the vertex count.
			m_VertexCount = 0;
        }

		public static CanvasCamera CreateInstance(Canvas canvas) {
            // The camera lives on a new GameObject named after the canvas object. Initialize sets
            // up the camera and the brush material, so it runs before anything can render.
            CanvasCamera instance = new GameObject(string.Format(CANVAS_CAMERA_NAME, canvas.gameObject.name)).AddComponent<CanvasCamera>();
            instance.Initialize(canvas);

            return instance;
        }

        public void RenderLine(float[] vertexData, int vertexCount) {
            m_VertexData = vertexData;
			m_VertexCount = vertexCount;
            // Rendering the disabled camera invokes OnPostRender synchronously, which consumes the
            // data before this method returns.
            m_Camera.Render();
        }

        /// <summary>
        /// Clears the rendered texture.
        /// </summary>
        public void Clear() {
			Clear(m_Canvas.CanvasColor);
		}

		public void Clear(Color color) {
            // First clear the background.
			m_Camera.clearFlags = CameraClearFlags.Color;
			// The background is premultiplied, so (1, 0, 0, 0.5) becomes (0.5, 0, 0, 0.5).
			m_Camera.backgroundColor = color.Premultiply();
			m_Camera.Render();

			// Stop clearing on later renders.
			m_Camera.clearFlags = CameraClearFlags.Nothing;
			m_Camera.Render();
        }

		public Texture2D GetTexture2D() {
			// ReadPixels reads from whichever render texture is active, so the previously active
			// one is saved and restored.
			RenderTexture currentRenderTexture = RenderTexture.active;
			RenderTexture renderTexture = m_Camera.targetTexture;
			Texture2D texture2D = new Texture2D(renderTexture.width, renderTexture.height);

			RenderTexture.active = renderTexture;
			texture2D.ReadPixels(new Rect(0f, 0f, renderTexture.width, renderTexture.height), 0, 0);
			texture2D.Apply(false, false);
			RenderTexture.active = currentRenderTexture;

			return texture2D;
        }

        public void UpdateBrushTexture() {
            m_BrushMaterial.mainTexture = m_Canvas.BrushTexture;
        }

        public void SetBrushColor(Color color) {
			UpdateBrushColor(color);
            // A plain colour always uses unrotated stamps.
            EnableBrushRotation(false);
        }

		/// <summary>
		/// Sets the highlight, base and outline color of the brush.  Only used in conjunction with
		/// drawing brushes that take these values into account in the shader.
		/// </summary>
		/// <param name="highlightColor">Highlight color.</param>
		/// <param name="baseColor">Base color.</param>
		/// <param name="outlineColor">Outline color.</param>
		public void SetBrushColor(Color highlightColor, Color baseColor, Color outlineColor) {
			UpdateGlitterColor(highlightColor.Premultiply(), baseColor.Premultiply(), outlineColor.Premultiply());
			// The colours are premultiplied before they reach the shader, and highlighted stamps
			// are rotated.
			EnableBrushRotation(true);
        }

		public virtual void EnableBrushRotation(bool enabled) {
			m_RotateBrush = enabled;
		}

        /// <summary>
        /// ERASE sets the source blend factor to Zero so the brush colour contributes nothing; the
        /// effect on existing pixels depends on the material's _DstBlend, which this method leaves
        /// unchanged.
        /// </summary>
        public void SetBrushMode(Canvas.eBrushMode mode) {
            // For default modes.
            m_BrushMaterial.SetSrcBlendMode(mode == Canvas.eBrushMode.ERASE ? BlendMode.Zero : BlendMode.One);
        }

		protected virtual void Initialize(Canvas canvas) {
			m_Canvas = canvas;
			m_Camera = GetComponent<Camera>();

            // Don't destroy the camera between scene transitions.
            DontDestroyOnLoad(gameObject);

			// This camera should be bound as explicitly as possible to the canvas object that it was spawned for.
			gameObject.hideFlags = HideFlags.HideAndDontSave;

			// A culling mask of 0 renders no scene objects, and disabling the camera stops
			// automatic rendering, so only the clear and the GL quads from OnPostRender reach the
			// texture.
			m_Camera.clearFlags = CameraClearFlags.Depth;
			m_Camera.orthographic = true;
			m_Camera.cullingMask = 0;
            m_Camera.enabled = false;

			// Setup the render texture that's being rendered to.
			if(m_Canvas.m_CreateCanvasTexture) {
				// With a size of 512 and a height of 0, the texture is 512x512.
				m_Camera.targetTexture = new RenderTexture(m_Canvas.m_CanvasSize,
					m_Canvas.m_Height != 0 ? m_Canvas.m_Height : m_Canvas.m_CanvasSize, 0, m_Canvas.RenderTextureFormat);
			} else {
                m_Camera.targetTexture = m_Canvas.RenderTexture;
			}

			// Set the render texture to use on our renderer.
			m_Canvas.m_Renderer.material.SetTexture(MAIN_TEXTURE_PROPERTY_NAME, m_Camera.targetTexture);

            // Setup the material used to render to the texture.
            if(m_Canvas.CustomBrush == null) {
    			// The standard brush is built from a shader found by name and takes the canvas
    			// brush texture and colour, while a custom brush material is copied as it is.
    			m_BrushMaterial = new Material(Shader.Find(DRAWING_BRUSH_SHADER));
                m_BrushMaterial.SetTexture(MAIN_TEXTURE_PROPERTY_NAME, m_Canvas.BrushTexture);
                m_BrushMaterial.color = m_Canvas.BrushColor;
            }
            else {
                m_BrushMaterial = new Material(m_Canvas.CustomBrush);
            }

            // Setup the background for the canvas texture.
            Clear();
        }

		public void UpdateCanvasRenderTexture(RenderTexture texture) {
			// Set the new canvas texture.
			m_Camera.targetTexture = texture;
			// The canvas renderer is pointed at the new texture too, so it shows what is drawn.
			m_Canvas.m_Renderer.material.mainTexture = texture;

            // Resets the background of the render texture.
			Clear();
		}

        protected virtual Vector3 DrawVertexForQuad(Vector3 position, Vector2 size, int u, int v, bool shouldRotate) {
            // Each of u and v picks a side: u = 0 makes halfWidth negative, which puts the vertex
            // at position.x + size.x / 2.
            float halfWidth = size.x / 2f * (u == 0 ? -1f : 1f);
            float halfHeight = size.y / 2f * (v == 0 ? -1f : 1f);

            Vector3 vertex = new Vector3(position.x - halfWidth, position.y - halfHeight, 0);
            Vector3 toCenter = position - vertex;

            GL.TexCoord2(u, v);
            if(shouldRotate) {
                // Only the corner's offset is rotated, so the quad turns about its centre.
                toCenter = m_RotationMatrix.MultiplyVector(toCenter);
                vertex = position + toCenter;
            }
            GL.Vertex(vertex);
            return vertex;
        }

        protected virtual void DrawQuad(Vector3 position, Vector2 size, bool shouldRotate = false) {
            // The matrix is recomputed for every stamp even when rotation is off; it depends only
            // on the position.
            UpdateRotationMatrix(position);

            // The corners go in the order (0,0), (0,1), (1,1), (1,0), which walks around the
            // quad's edge so GL.QUADS doesn't form a crossed shape.
            DrawVertexForQuad(position, size, 0, 0, shouldRotate);
            DrawVertexForQuad(position, size, 0, 1, shouldRotate);
            DrawVertexForQuad(position, size, 1, 1, shouldRotate);
            DrawVertexForQuad(position, size, 1, 0, shouldRotate);
        }

		protected virtual void UpdateGlitterColor(Color highlightColor, Color baseColor,
			Color outlineColor)
		{
			// Switch shader to HighlightedColor if needed.
			if(m_BrushMaterial.shader.name == DRAWING_BRUSH_SHADER && m_Canvas.CustomBrush == null) {
				m_BrushMaterial.shader = Shader.Find(GLITTER_BRUSH_SHADER);
			}

			m_BrushMaterial.SetColor("_HighlightColor", highlightColor);
			m_BrushMaterial.SetColor("_BaseColor", baseColor);
			m_BrushMaterial.SetColor("_OutlineColor", outlineColor);
		}

		protected virtual void UpdateBrushColor(Color color) {
			// Switch back to regular shader if needed.
			if(m_BrushMaterial.shader.name == GLITTER_BRUSH_SHADER && m_Canvas.CustomBrush == null) {
				m_BrushMaterial.shader = Shader.Find(DRAWING_BRUSH_SHADER);
			}


			m_BrushMaterial.color = color;
		}

        private Matrix4x4 UpdateRotationMatrix(Vector2 position) {
            // The same position always gives the same angle: the dot product goes through sin, is
            // remapped from [-1, 1] to [0, 1], then scaled to [0, 2π].
            float rand = Vector2.Dot(position, ARBITRARY_POSITION);
            float rand2 = Mathf.Sin(rand) * 0.5f + 0.5f;
            float angle = Mathf.PI * 2f * rand2;

            
            float sin = Mathf.Sin(angle);
            float cos = Mathf.Cos(angle);

            // Only the 2D rotation block is written; the other entries keep the values set by
            // InitializeRotationMatrix.
            m_RotationMatrix.m00 = cos;
            m_RotationMatrix.m01 = -sin;
            m_RotationMatrix.m10 = sin;
            m_RotationMatrix.m11 = cos;

            return m_RotationMatrix;
        }

        private void InitializeRotationMatrix() {
            m_RotationMatrix = new Matrix4x4();
            m_RotationMatrix.SetRow(0, Vector4.zero);
            m_RotationMatrix.SetRow(1, Vector4.zero);
            m_RotationMatrix.SetRow(2, Vector4.zero);
            m_RotationMatrix.SetRow(3, Vector4.zero);
            // The z and w entries pass through unchanged, so rotation leaves a vector's z as it
            // is.
            m_RotationMatrix.m22 = 1;
            m_RotationMatrix.m33 = 1;
        }
    }

    /// <summary>
    /// Helpers for the brush material: premultiplying colours by alpha and writing blend factor
    /// integers to _SrcBlend and _DstBlend.
    /// </summary>
    public static class DrawingExtensions {
        private const string SRC_BLEND = "_SrcBlend";
        private const string DST_BLEND = "_DstBlend";

        public static Color Premultiply(this Color original) {
            return new Color(
                original.r * original.a,
                original.g * original.a,
                original.b * original.a,
                original.a
            );
        }

        public static void SetSrcBlendMode(this Material mat, BlendMode mode) { mat.SetInt(SRC_BLEND, (int)mode); }
        public static void SetDstBlendMode(this Material mat, BlendMode mode) { mat.SetInt(DST_BLEND, (int)mode); }
    }
}
