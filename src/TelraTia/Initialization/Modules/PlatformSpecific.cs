/*
 * Serializable holder of one value per store platform, with a single-value constructor that fills
 * all four slots. Value reads and writes only the GooglePlay slot; the other slots can be reached
 * only through their own properties.
 */
using System;
using UnityEngine;

namespace TelraTia.Initialization.Modules
{
    [Serializable]
    public abstract class PlatformSpecific<T>
    {
        #region Fields.
        [SerializeField]
        [Tooltip("The value when UNITY_ANDROID and AMAZON are defined.")]
        private T m_Amazon;
        [SerializeField]
        [Tooltip("The value when UNITY_IOS is defined.")]
        private T m_Apple;
        [SerializeField]
        [Tooltip("The value when UNITY_ANDROID and GOOGLEPLAY are defined.")]
        private T m_GooglePlay;
        [SerializeField]
        [Tooltip("The value when UNITY_STANDALONE is defined.")]
        private T m_Standalone;
        #endregion


        #region Constructors.
        /// <summary>
        /// Leaves all four slots at default(T).
        /// </summary>
        public PlatformSpecific() 
        {
        }

        /// <summary>
        /// Copies the same value into all four slots, so for a string every slot starts with the
        /// identical reference.
        /// </summary>
        public PlatformSpecific(T value)
        {
            m_Amazon = value;
            m_Apple = value;
            m_GooglePlay = value;
            m_Standalone = value;
        }
        #endregion


        #region Properties.
        public T Amazon
        {
            get { return m_Amazon; }
            set { m_Amazon = value; }
        }

        public T Apple
        {
            get { return m_Apple; }
            set { m_Apple = value; }
        }

        public T GooglePlay
        {
            get { return m_GooglePlay; }
            set { m_GooglePlay = value; }
        }

        public T Standalone
        {
            get { return m_Standalone; }
            set { m_Standalone = value; }
        }
        #endregion


        #region Properties
        public T Value
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Returns whatever the GooglePlay slot holds, which is null for strings until it is set.
        /// </summary>
        private T GetValue()
        {
            T value = default(T);

            value = m_GooglePlay;

            return value;
        }

        private void SetValue(T value)
        {
            m_GooglePlay = value;
        }
        #endregion
    } // PlatformSpecific (class)

    /// <summary>
    /// Non-generic string variant whose constructors only forward to the base, giving fields a
    /// concrete type to declare.
    /// </summary>
    [Serializable] 
    public class PlatformSpecificString : PlatformSpecific<string> 
    {
        #region Constructors.
        public PlatformSpecificString() {}
        public PlatformSpecificString(string value) : base(value) {}
        #endregion
    } // PlatformSpecificString (class)
} // TelraTia.Initialization.Modules (namespace)    
