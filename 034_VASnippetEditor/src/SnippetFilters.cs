/*
 * Defines the list types. The base class accepts every snippet and keeps the given order; each
 * subclass overrides either the test or the order. The library applies Matches first and then
 * passes the matches to Order. ToString supplies the name shown in the type combo box.
 */
using System.Collections.Generic;
using System.Linq;

namespace VASnippetEditor
{
    /// <summary>
    /// A type of snippets that the editor lists: which snippets it shows and in what order.
    /// </summary>
    public abstract class SnippetFilter
    {
        public abstract string Name { get; }

        public virtual bool Matches(Snippet snippet) => true;

        public virtual IEnumerable<Snippet> Order(IEnumerable<Snippet> snippets) => snippets;

        public override string ToString() => Name;
    }

    public class SF_AllByTitle : SnippetFilter
    {
        public override string Name => "All, by title";
        /// <summary>
        /// OrderBy uses the default string comparer, so titles sort by the current culture's rules
        /// rather than by character codes.
        /// </summary>
        public override IEnumerable<Snippet> Order(IEnumerable<Snippet> snippets) => snippets.OrderBy(s => s.Title);
    }

    public class SF_AllByShortcut : SnippetFilter
    {
        public override string Name => "All, by shortcut";
        public override IEnumerable<Snippet> Order(IEnumerable<Snippet> snippets) => snippets.OrderBy(s => s.FullShortcut);
    }

    public class SF_WithSelected : SnippetFilter
    {
        public override string Name => "With $selected$";
        /// <summary>
        /// A case-sensitive search for the marker anywhere in the code.
        /// </summary>
        public override bool Matches(Snippet snippet) => snippet.Code.Contains("$selected$");
    }

    public class SF_WithTitleOnly : SnippetFilter
    {
        public override string Name => "With title only";
        /// <summary>
        /// True when both shortcut parts are empty or only spaces, because FullShortcut trims the
        /// joined string.
        /// </summary>
        public override bool Matches(Snippet snippet) => snippet.FullShortcut.Length == 0;
    }

    public class SF_SuggestionsForType : SnippetFilter
    {
        public override string Name => "Suggestions for type";
        public override bool Matches(Snippet snippet) => snippet.Title.StartsWith("SuggestionsForType");
    }

    public class SF_Refactoring : SnippetFilter
    {
        public override string Name => "Refactoring";
        public override bool Matches(Snippet snippet) => snippet.Title.StartsWith("Refactor");
    }

    /// <summary>Snippets that features use by title; they must keep their titles.</summary>
    public class SF_Required : SnippetFilter
    {
        public override string Name => "Required";
        /// <summary>
        /// Combines the two prefix filters, so a title that starts with either prefix matches.
        /// </summary>
        public override bool Matches(Snippet snippet) => new SF_SuggestionsForType().Matches(snippet) || new SF_Refactoring().Matches(snippet);
    }

    public class SF_Searching : SnippetFilter
    {
        public override string Name => "Searching";
        public override bool Matches(Snippet snippet) => snippet.Title.StartsWith("Search");
    }
}
