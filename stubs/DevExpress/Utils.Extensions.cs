// Stand-in for DevExpress.Utils.Extensions (DevExpress utility library, not served by NuGet): only the members the GartetixX code calls.
using System;
using System.Collections.Generic;

namespace DevExpress.Utils.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>Runs the action on every element of the sequence.</summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
                action(item);
        }
    }
}
