#region Using Statements
using System;
using UnityEngine;
#endregion

namespace TelraTia.Utilities.Attributes
{
    /// <summary>
    /// Shows an enum field as a set of flags of the given enum type in the inspector.
    /// </summary>
    public class BitmaskAttribute : PropertyAttribute
    {
        #region Properties
        public Type PropertyType
        {
            get { return m_PropertyType; }
        }
        #endregion

        #region Fields
        private readonly Type m_PropertyType;
        #endregion

        #region Methods
        public BitmaskAttribute(Type propertyType)
        {
            m_PropertyType = propertyType;
        }
        #endregion
    }
}
