#region Using Statements
using UnityEngine;
#endregion

namespace TelraTia.BelnoTra
{
    /// <summary>
    /// Darker and lighter shades of a colour, keeping its alpha. A factor of 0 leaves the colour as
    /// it is; 1 gives black (Darken) or white (Lighten).
    /// </summary>
    public static class ColorShadeExtensions
    {
        #region Methods
        public static Color Darken(this Color self, float factor)
        {
            return Color.Lerp(self, new Color(0f, 0f, 0f, self.a), factor);
        }

        public static Color Lighten(this Color self, float factor)
        {
            return Color.Lerp(self, new Color(1f, 1f, 1f, self.a), factor);
        }

        public static Color Darken(this Color32 self, float factor)
        {
            return ((Color)self).Darken(factor);
        }

        public static Color Lighten(this Color32 self, float factor)
        {
            return ((Color)self).Lighten(factor);
        }
        #endregion
    }
}
