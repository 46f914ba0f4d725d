/*
 * Turns a whole texture into a sprite that covers its full rectangle, is pivoted at its centre and
 * is named after the texture. A null texture gives null.
 */
using UnityEngine;

namespace TelraTia.BelnoTra.Extensions
{
    public static class Texture2DExtensions
    {
        public static Sprite ToSprite(this Texture2D texture)
        {
            Sprite sprite = null;
            if (texture != null)
            {
                Rect rect = new Rect(0f, 0f, (float)texture.width, (float)texture.height);
                Vector2 pivot = Vector2.one * 0.5f;
                sprite = Sprite.Create(texture, rect, pivot);
                sprite.name = texture.name;
            }
            return sprite;
        }
    }
}
