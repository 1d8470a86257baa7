// Stand-in for the IDE (Teltarex Studio host): dictionary helpers of the IDE's Utilities assembly.
namespace Teltarex.VsIde.AvrStudio.Utils
{
    using System.Collections.Generic;

    public static class DictionaryExtensions
    {
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
