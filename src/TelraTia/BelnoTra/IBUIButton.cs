/*
 * Press, release, select and deselect events of a BelnoTra button, each handing its handlers an
 * IBUIButton.
 */
#region Using Statements
using System;
#endregion

namespace TelraTia.BelnoTra
{
    public interface IBUIButton
    {
        #region Events
        event Action<IBUIButton> Deselected;
        event Action<IBUIButton> Pressed;
        event Action<IBUIButton> Released;
        event Action<IBUIButton> Selected;
        #endregion
    }
}
