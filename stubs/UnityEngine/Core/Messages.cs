// Part of the UnityEngine stand-in: finds and calls the message methods (Awake, Update, SendMessage targets...)
// by name on a component, public or not, as the Unity engine does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        // argumentCount -1: any count, fewest parameters first.
        internal static MethodInfo Find(Type type, string name, int argumentCount)
        {
            var key = (type, name, argumentCount);
            MethodInfo found;
            if (s_Cache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type current = type; found == null && current != null && current != typeof(object); current = current.BaseType)
            {
                foreach (MethodInfo method in current.GetMethods(FLAGS))
                {
                    if (method.Name != name || method.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int count = method.GetParameters().Length;
                    if (argumentCount == -1 ? count <= 1 && (found == null || count < found.GetParameters().Length) : count == argumentCount)
                    {
                        found = method;
                    }
                }
            }
            s_Cache[key] = found;
            return found;
        }

        internal static object Call(object target, MethodInfo method, params object[] arguments)
        {
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException exception)
            {
                StandInEngine.ReportException(exception.InnerException ?? exception);
                return null;
            }
            catch (ArgumentException exception)
            {
                StandInEngine.ReportException(exception);
                return null;
            }
        }

        // Calls a parameterless message if the component has it.
        internal static object Call(Component target, string name)
        {
            MethodInfo method = Find(target.GetType(), name, 0);
            return method == null ? null : Call(target, method);
        }

        // SendMessage: a method with the one argument, else one without arguments.
        internal static bool Send(Component target, string name, object value)
        {
            MethodInfo method = Find(target.GetType(), name, 1) ?? Find(target.GetType(), name, 0);
            if (method == null)
            {
                return false;
            }
            object[] arguments = method.GetParameters().Length == 1 ? new[] { value } : new object[0];
            Call(target, method, arguments);
            return true;
        }
    }
}
