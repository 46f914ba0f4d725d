#region Using Statements
using TelraTia.BelnoTra.Styles;
#endregion

namespace TelraTia.BelnoTra
{
    /// <summary>
    /// A stylable taking a given kind of style resource; views find it through <see cref="IBUIStylable"/>.
    /// </summary>
    public interface IBUIStylable<T> : IBUIStylable where T : BUIStyleResource
    {
        #region Properties
        new T Style { set; }
        #endregion
    }
}
