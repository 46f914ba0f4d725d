/*
 * Extension methods that add or remove an Action handler of zero, one or two arguments, only after
 * checking the handler against the target delegate's invocation list.
 */
using System;
using System.Linq;


namespace TelraTia.Extensions
{
    public static class DelegateExtensions
    {
        public static void Add(this Action action, Action value)
        {
            // The check skips null values and values equal to an existing entry, where delegate
            // equality means the same method on the same target; action must be non-null for
            // GetInvocationList to be called.
            if (value != null && !action.GetInvocationList().Contains(value))
                action += value;
        }


        public static void Add<T>(this Action<T> action, Action<T> value)
        {
            if (value != null && !action.GetInvocationList().Contains(value))
                action += value;
        }


        public static void Add<T, U>(this Action<T, U> action, Action<T, U> value)
        {
            if (value != null && !action.GetInvocationList().Contains(value))
                action += value;
        }


        public static void Remove(this Action action, Action value)
        {
            // Removal is tried only when value equals one of the current entries.
            if (value != null && action.GetInvocationList().Contains(value))
                action -= value;
        }


        public static void Remove<T>(this Action<T> action, Action<T> value)
        {
            if (value != null && action.GetInvocationList().Contains(value))
                action -= value;
        }


        public static void Remove<T, U>(this Action<T, U> action, Action<T, U> value)
        {
            if (value != null && action.GetInvocationList().Contains(value))
                action -= value;
        }
    }
}
