/*
 * Pairs an option kind with an untyped value. The static factories make each kind carry its
 * matching value: an Action for the three callback kinds and a string for Javascript. Consumers
 * switch on OptionType and read the value back through OptionAs.
 */
using System;

namespace TelraTia.NativeUtilities.NativeWebView
{
    public class NativeWebViewOption
    {
        public enum eType
        {
            CloseCallback,
            TimeoutCallback,
            PageLoadedCallback,
            Javascript // Executes on page finished load.
        }

        public eType OptionType { get { return m_Type; } }
        public object OptionValue { get { return m_Value; } }

        private eType   m_Type;
        private object  m_Value;

        internal NativeWebViewOption(eType type, object value)
        {
            m_Type = type;
            m_Value = value;
        }

        /// <summary>
        /// Delegates are not IConvertible, so Convert.ChangeType returns an Action only when T is
        /// exactly the stored type. Asking for any other type throws InvalidCastException, and a
        /// null value comes back as null for reference types.
        /// </summary>
        public T OptionAs<T>()
        {
            return (T)Convert.ChangeType(m_Value, typeof(T));
        }

        /// <summary>
        /// Lets an option be used wherever an eType is expected. A null option throws
        /// NullReferenceException here.
        /// </summary>
        public static implicit operator eType(NativeWebViewOption option)
        {
            return option.OptionType;
        }

        public static NativeWebViewOption OnClose(Action onClose)
        {
            return new NativeWebViewOption(eType.CloseCallback, onClose);
        }

        public static NativeWebViewOption OnTimeout(Action onTimeout)
        {
            return new NativeWebViewOption(eType.TimeoutCallback, onTimeout);
        }

        public static NativeWebViewOption OnPageLoad(Action onPageLoaded)
        {
            return new NativeWebViewOption(eType.PageLoadedCallback, onPageLoaded);
        }

        public static NativeWebViewOption Javascript(string javascriptSource)
        {
            return new NativeWebViewOption(eType.Javascript, javascriptSource);
        }
    }
}
