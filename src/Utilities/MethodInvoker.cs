/*
 * Uses reflection to invoke every instance method, public or not, whose name contains methodName,
 * passing the same argument array to each. Method lists are cached per assembly-qualified type
 * name. The match is case-sensitive, so Save matches SaveAll but not save.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

namespace Utilities
{
    public static class MethodInvoker
    {

        private static Dictionary<string, MethodInfo[]> m_MethodInfos = new Dictionary<string, MethodInfo[]>();

        public static void CallMethodWithNameContaining<T>(T instance, string methodName, object[] param)
        {
            string typeName = instance.GetType().AssemblyQualifiedName;
            if (!m_MethodInfos.ContainsKey(typeName))
            {
                MethodInfo[] methodInfos = instance.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                m_MethodInfos.Add(typeName, methodInfos);
            }

            for (int i = 0; i < m_MethodInfos[typeName].Length; i++)
            {
                if (m_MethodInfos[typeName][i].Name.Contains(methodName))
                {
                    m_MethodInfos[typeName][i].Invoke(instance, param);
                }

            }
        }

    }

}
