using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.BelnoTra.Utilities
{
    /// <summary>
    /// Implements a behaviour that swaps a linked sprite onto an Image when its next or previous methods are called.
    /// Warps around when sprite navigation exceed either ends of the sprite list.
    /// </summary>
    public class SpriteSwapper : MonoBehaviour
    {
        #region Serialized Fields

        [SerializeField]
        private Image m_Image;

        [SerializeField]
        private Sprite[] m_Sprites;

        #endregion Serialized Fields

        #region Private

        private int m_Index;

        #endregion Private

        #region Methods

        [ContextMenu("Next")]
        public void Next()
        {
            m_Index = Modulo(m_Index + 1, m_Sprites.Length);
            UpdateImage();
        }

        [ContextMenu("Previous")]
        public void Previous()
        {
            m_Index = Modulo(m_Index - 1, m_Sprites.Length);
            UpdateImage();
        }

        /// <returns>The wrapped modulus of x.</returns>
        /// <param name="x">The element from which to perform modular operation.</param>
        /// <param name="n">The size of wrapping above which elements are wrapped back into range.</param>
        private static int Modulo(int x, int n)
        {
            return (x % n + n) % n;
        }

        /// <summary>
        /// Uses its parameters to update <paramref name="image"/>'s sprite if applicable.
        /// </summary>
        /// <param name="image">The image being updated.</param>
        /// <param name="sprites">The container holding all valid sprites.</param>
        /// <param name="index">The requested index.</param>
        private static void UpdateImage(Image image, Sprite[] sprites, int index)
        {
            if (image != null && sprites != null && (index >= 0 && index < sprites.Length))
            {
                var sprite = sprites[index];
                if (image != null && sprite != null)
                {
                    image.sprite = sprite;
                }
            }
        }

        /// <summary>
        /// Updates the targeted image sprite to match its index.
        /// </summary>
        private void UpdateImage()
        {
            UpdateImage(m_Image, m_Sprites, m_Index);
        }

        #endregion Methods
    }
}
