// Stand-in for the IDE (Teltarex Studio host): sequence helpers of the IDE's Utilities assembly.
namespace Teltarex.VsIde.AvrStudio.Utils
{
    using System;
    using System.Collections.Generic;

    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}
