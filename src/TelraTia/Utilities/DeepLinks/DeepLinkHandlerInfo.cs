/*
 * Holds one discovered deep-link method: its parameters, read once at construction, its overriding
 * flag, and a Type:Method name used in log messages. InvokeMethod calls the method with the
 * converted arguments.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TelraTia.Utilities.DeepLinks
{
    public class DeepLinkHandlerInfo
    {
        const string CLASS_AND_METHOD_TEMPLATE = "{0}:{1}";

        readonly MethodInfo m_MethodInfo;
        readonly bool m_IsOverridingHandler;
        readonly string m_ClassAndMethodName;
        readonly ParameterInfo[] m_Parameters;

        public DeepLinkHandlerInfo(MethodInfo info, bool overrideHandlers)
        {
            m_MethodInfo = info;
            m_IsOverridingHandler = overrideHandlers;
            // For example, method OpenItem on class Shop gives Shop:OpenItem; the type's full
            // name, namespace included, is used.
            m_ClassAndMethodName = string.Format(CLASS_AND_METHOD_TEMPLATE, m_MethodInfo.DeclaringType, m_MethodInfo.Name);
            m_Parameters = info.GetParameters();
        }

        public int NbParameters
        {
            get
            {
                return m_Parameters.Length;
            }
        }

        public bool IsOverridingHandler
        {
            get
            {
                return m_IsOverridingHandler;
            }
        }

        public string ClassAndMethodName
        {
            get
            {
                return m_ClassAndMethodName;
            }
        }

        public ParameterInfo[] Parameters
        {
            get
            {
                return m_Parameters;
            }
        }

        public void InvokeMethod(List<object> parameters)
        {
            // The null target works only for static methods, which are the only ones
            // FindDeepLinkHandlers registers. An argument count that differs from the signature
            // throws TargetParameterCountException to the caller.
            m_MethodInfo.Invoke(null, parameters.ToArray());
        }
    }
}
