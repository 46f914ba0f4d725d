/*
 * Unity UI RectMask2D marked as an IBUIElement, with no added behaviour.
 */
#region Using Statements
using UnityEngine.UI;
#endregion

namespace TelraTia.BelnoTra
{
    public class BUIRectMask2D : RectMask2D, IBUIElement
    {
    }
}
