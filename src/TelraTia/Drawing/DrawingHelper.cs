using UnityEngine;

namespace TelraTia.Drawing {
	/// <summary>
	/// A utility class containing static methods related to drawing.
	/// </summary>
	public static class DrawingHelper {
		/// <summary> 
		/// Converts a RenderTexture into a Texture2D.
		/// </summary>
		/// <param name="renderTexture"></param>
		/// <returns></returns>
		public static Texture2D RenderTextureToTexture2D(RenderTexture renderTexture) {
			RenderTexture currentRenderTexture = RenderTexture.active;
			Texture2D texture2D = new Texture2D(renderTexture.width, renderTexture.height);

			RenderTexture.active = renderTexture;
			texture2D.ReadPixels(new Rect(0f, 0f, renderTexture.width, renderTexture.height), 0, 0);
			texture2D.Apply(false, false);
			RenderTexture.active = currentRenderTexture;

			return texture2D;
		}

		/// <summary> 
		/// Converts a Texture into a Texture2D.
		/// </summary>
		/// <param name="texture"></param>
		/// <returns></returns>
		public static Texture2D TextureToTexture2D(Texture texture) {
			if(texture is Texture2D) {
				return (texture as Texture2D);
			}
			else if(texture is RenderTexture) {
				return RenderTextureToTexture2D(texture as RenderTexture);
			}

			return null;
		}

		/// <summary> 
		/// Converts a world position to the position that is closest to it in the texture that is rendered on the drawable
		/// canvas.
		/// </summary>
		/// <param name="worldPosition"></param>
		/// <param name="camera"></param>
		/// <param name="isInsideTexture"></param>
		/// <returns></returns>
		public static Vector2 WorldPositionToTexturePosition(Vector3 worldPosition, Camera camera, ref bool isInsideTexture, float textureWidth, float textureHeight,
			Vector2 textureScale, Renderer renderer)
		{
			isInsideTexture = true;

			Vector2 texturePosition = Vector2.zero;
            if (camera != null && renderer != null)
            {
			    worldPosition.z = renderer.bounds.center.z;

                if (!renderer.bounds.Contains(worldPosition))
                {
                    isInsideTexture = false;
                }

                Vector3 obj = renderer.worldToLocalMatrix.MultiplyPoint3x4(worldPosition);
                float localX = Mathf.Clamp01(obj.x + 0.5f);
                float localY = Mathf.Clamp01(obj.y + 0.5f);

				// Uses a linear gradient mapping to transform a position from the surface to a position in the texture.
                texturePosition.x = Mathf.FloorToInt(localX * textureWidth * textureScale.x);
                texturePosition.y = Mathf.FloorToInt(localY * textureHeight * textureScale.y);
            }

			return texturePosition;
		}
	}
}
