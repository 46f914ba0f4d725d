/*
 * Unity UI LayoutElement marked as an IBUIElement, with no added behaviour.
 */
#region Using Statements
using UnityEngine.UI;
#endregion

namespace TelraTia.BelnoTra
{
    public class BUILayoutElement : LayoutElement, IBUIElement
    {
    }
}
