/*
 * Conversion helpers for the non-generic ArrayList: copying it into a typed List, and joining its
 * items into one comma-separated string.
 */
using UnityEngine;
using TelraTia;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace TelraTia.Extensions
{
    /// <summary>
    /// Useful extensions for the ArrayList class
    /// </summary>
    public static class ArrayListExtensions
    {
        // initial capacity of the string builder used in ToCSV
        private static int CSV_STRING_BUILDER_CAPACITY = 1024;


        /// <summary>
        /// converts an ArrayList to a generic List
        /// </summary>
        public static List<T> ToList<T>(this ArrayList arrayList)
        {
            var list = new List<T>(arrayList.Count);
            // foreach casts each element to T, so an element of another type throws
            // InvalidCastException partway through.
            foreach (T item in arrayList)
                list.Add(item);
            return list;
        }


        /// <summary>
        /// outputs the ArrayLists items in CSV format
        /// </summary>
        public static string ToCSV(this ArrayList list)
        {
            var sb = new StringBuilder(CSV_STRING_BUILDER_CAPACITY);

            // Items are joined by their ToString text with no quoting or escaping; an empty list
            // gives an empty string, and [1, 2, 3] gives "1,2,3".
            if (list.Count == 1)
                sb.Append(list[0].ToString());
            else
            {
                for (int j = 0; j < list.Count - 1; j++)
                {
                    sb.Append(list[j].ToString());
                    sb.Append(',');
                }

                // When Count is zero the loop above does not run, and this guard keeps the code
                // from reading index -1.
                if (list.Count > 1)
                    sb.Append(list[list.Count - 1].ToString());
            }

            return sb.ToString();
        }
    }
}
