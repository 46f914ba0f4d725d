/*
 * Holds one item name inside a Pack. The name is set once in the constructor, and ToString shows
 * it in the form "[PackItem Name=...]".
 */
namespace TelraTia.PackDefinitionModule
{
    public sealed class PackItem
    {
        private const string TO_STRING_FORMAT = "[PackItem Name={0}]";

        private readonly string m_Name;

        #region Constructor
        public PackItem(string name)
        {
            m_Name = name;
        }
        #endregion

        #region Properties
        public string Name
        {
            get { return m_Name; }
        }
        #endregion

        #region Overrides
        public override string ToString()
        {
            return string.Format(TO_STRING_FORMAT, Name);
        }
        #endregion
    }
}
