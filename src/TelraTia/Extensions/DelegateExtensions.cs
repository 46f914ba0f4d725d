/*
 * Extension methods that add or remove an Action handler of zero, one or two arguments, only after
 * checking the handler against the target delegate's invocation list. A delegate is never changed
 * in place, so each returns the result for the caller to store (handler = handler.Add(value)).
 */
using System;
using System.Linq;


namespace TelraTia.Extensions
{
    public static class DelegateExtensions
    {
        public static Action Add(this Action action, Action value)
        {
            // The check skips null values and values equal to an existing entry, where delegate
            // equality means the same method on the same target; action must be non-null for
            // GetInvocationList to be called.
            if (value != null && !action.GetInvocationList().Contains(value))
                action += value;
            return action;
        }


        public static Action<T> Add<T>(this Action<T> action, Action<T> value)
        {
            if (value != null && !action.GetInvocationList().Contains(value))
                action += value;
            return action;
        }


        public static Action<T, U> Add<T, U>(this Action<T, U> action, Action<T, U> value)
        {
            if (value != null && !action.GetInvocationList().Contains(value))
                action += value;
            return action;
        }


        public static Action Remove(this Action action, Action value)
        {
            // Removal is tried only when value equals one of the current entries.
            if (value != null && action.GetInvocationList().Contains(value))
                action -= value;
            return action;
        }


        public static Action<T> Remove<T>(this Action<T> action, Action<T> value)
        {
            if (value != null && action.GetInvocationList().Contains(value))
                action -= value;
            return action;
        }


        public static Action<T, U> Remove<T, U>(this Action<T, U> action, Action<T, U> value)
        {
            if (value != null && action.GetInvocationList().Contains(value))
                action -= value;
            return action;
        }
    }
}
