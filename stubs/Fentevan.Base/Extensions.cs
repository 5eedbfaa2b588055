// Stand-in for the maker's Fentevan.Base library, which no registry serves: only the members
// that Fentevan.Web calls.
using System;
using System.Collections.Generic;

namespace Fentevan.Base
{
    public static class StringExtensions
    {
        /// <summary>
        /// True for null, empty or white space.
        /// </summary>
        public static bool IsNothing(this string value) =>
            String.IsNullOrWhiteSpace(value);

        public static bool IsContent(this string value) =>
            !value.IsNothing();
    }

    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}
