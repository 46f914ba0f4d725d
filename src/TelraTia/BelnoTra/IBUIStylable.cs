#region Using Statements
using TelraTia.BelnoTra.Styles;
#endregion

namespace TelraTia.BelnoTra
{
    /// <summary>
    /// A component that takes its colours and sounds from the style a view hands down.
    /// </summary>
    public interface IBUIStylable
    {
        #region Properties
        BUIStyleResource Style { set; }
        #endregion
    }
}
