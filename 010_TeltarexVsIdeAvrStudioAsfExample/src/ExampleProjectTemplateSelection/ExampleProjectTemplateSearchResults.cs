/*
 * Holds the outcome of one search as two lists, items that matched and items that didn't, which
 * the searcher fills directly through the internal properties.
 */
using System.Collections.Generic;
using System.Linq;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Interfaces;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection
{
    public class ExampleProjectTemplateSearchResults<TResult> : IExampleProjectTemplateSearchResults<TResult>
        where TResult : ICollection<List<object>>
    {
        public ExampleProjectTemplateSearchResults()
        {
            Matches = new List<object>();
            NoMatches = new List<object>();
        }

        /// <summary>
        /// Returns fresh copies, matches first then non-matches, so later changes to the internal
        /// lists don't show in it; the cast succeeds only if TResult can hold a
        /// List&lt;List&lt;object&gt;&gt;, otherwise it throws InvalidCastException.
        /// </summary>
        public TResult SearchResults => (TResult)(object)new List<List<object>> { Matches.ToList(), NoMatches.ToList() };

        internal IList<object> Matches { get; private set; }

        internal IList<object> NoMatches { get; private set; }
    }
}
