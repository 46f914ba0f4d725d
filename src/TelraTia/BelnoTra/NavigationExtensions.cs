/*
 * Builds a new Navigation value from an existing one. It copies the mode and the four explicit
 * neighbour targets, so the copy can be edited and reassigned.
 */
using UnityEngine.UI;

namespace TelraTia.BelnoTra
{
    public static class NavigationExtensions
    {
        public static Navigation Clone(this Navigation navigation)
        {
            return new Navigation
            {
                mode = navigation.mode,
                selectOnUp = navigation.selectOnUp,
                selectOnDown = navigation.selectOnDown,
                selectOnLeft = navigation.selectOnLeft,
                selectOnRight = navigation.selectOnRight
            };
        }
    }
}
