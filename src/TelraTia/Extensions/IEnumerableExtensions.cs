/*
 * Runs an action on each element of a sequence in enumeration order; an exception from the action
 * stops the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace TelraTia.Extensions
{
    public static class IEnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> ie, Action<T> action)
        {
            foreach (var i in ie)
            {
                action(i);
            }
        }
    }
}
