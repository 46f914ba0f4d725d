/*
 * Adds Invert extensions that return a color with its RGB channels flipped, leaving alpha alone
 * unless includeAlpha is set.
 */
using UnityEngine;

namespace TelraTia.BelnoTra.Extensions {
    public static class Color32Extensions {

        /// <summary>
        /// Color32 is a struct received by value, so the caller's color is unchanged and only the
        /// returned copy is inverted.
        /// </summary>
        public static Color32 Invert(this Color32 self, bool includeAlpha = false) {
            // XOR with 0xFF equals 255 minus the byte, so a channel of 200 becomes 55.
            self.r ^= 0xFF;
            self.g ^= 0xFF;
            self.b ^= 0xFF;
            if (includeAlpha) {
                self.a ^= 0xFF;
            }
            return self;
        }

    }

    public static class ColorExtensions {

        public static Color Invert(this Color self, bool includeAlpha = false) {
            // Each channel becomes 1 minus its value, so 0.25 becomes 0.75.
            self.r = 1f - self.r;
            self.g = 1f - self.g;
            self.b = 1f - self.b;
            if (includeAlpha) {
                self.a = 1f - self.a;
            }
            return self;
        }

    }
}
