/*
 * Keeps the snippets of all scopes in one list and records each scope's folder as it is loaded.
 * Load replaces that scope's snippets with the contents of its XML file. Save writes one file per
 * recorded folder, holding only that scope's snippets. Filter and HasDuplicateShortcut query the
 * shared list by scope and language. The list's order is the order that gets saved, so moves and
 * sorts made on it persist.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace VASnippetEditor
{
    /// <summary>
    /// The snippets of each scope, read from and written to the file Snippets.xml in that scope's folder.
    /// </summary>
    public class SnippetLibrary
    {
        public const string FileName = "Snippets.xml";
        /// <summary>
        /// One serializer for the list type, shared by all instances; scope is excluded from the
        /// XML and is assigned again on load.
        /// </summary>
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<Snippet>));
        private readonly Dictionary<Snippet.Scope, string> folders = new Dictionary<Snippet.Scope, string>();

        public List<Snippet> Snippets { get; } = new List<Snippet>();

        /// <summary>Reads a scope's snippets; a folder without the file has none yet.</summary>
        public void Load(string folder, Snippet.Scope scope)
        {
            // Reloading a scope first drops its old snippets so they are not doubled. The folder
            // is recorded even when it is null or the file is missing, so HasScope becomes true
            // either way.
            Snippets.RemoveAll(s => s.SnippetScope == scope);
            folders[scope] = folder;
            string file = Path.Combine(folder ?? string.Empty, FileName);
            if (!string.IsNullOrEmpty(folder) && File.Exists(file))
            {
                using (Stream stream = File.OpenRead(file))
                {
                    foreach (Snippet snippet in (List<Snippet>)serializer.Deserialize(stream))
                    {
                        snippet.SnippetScope = scope;
                        // Setting Code during deserialization filled the undo history; clearing it
                        // stops undo from erasing the loaded text.
                        snippet.CodeDocument.UndoStack.ClearAll();
                        Snippets.Add(snippet);
                    }
                }
            }
        }

        /// <summary>Writes each loaded scope that has a folder.</summary>
        public void Save()
        {
            foreach (KeyValuePair<Snippet.Scope, string> folder in folders.Where(f => !string.IsNullOrEmpty(f.Value)))
            {
                Directory.CreateDirectory(folder.Value);
                using (Stream stream = File.Create(Path.Combine(folder.Value, FileName)))
                {
                    serializer.Serialize(stream, Snippets.Where(s => s.SnippetScope == folder.Key).ToList());
                }
            }
        }

        public bool HasScope(Snippet.Scope scope) => folders.ContainsKey(scope);

        public List<Snippet> Filter(Snippet.Scope scope, Snippet.Language language, SnippetFilter filter)
        {
            IEnumerable<Snippet> snippets = Snippets.Where(s => s.SnippetScope == scope && s.SnippetLanguage == language);
            // Without a filter, the list's own order is kept; with one, only the matches are
            // passed to its Order.
            return filter == null ? snippets.ToList() : filter.Order(snippets.Where(filter.Matches)).ToList();
        }

        /// <summary>Other snippets of the same scope and language with the same shortcut.</summary>
        public bool HasDuplicateShortcut(Snippet snippet)
        {
            // An empty shortcut never counts as a duplicate; the comparison is exact and
            // case-sensitive.
            return snippet.Shortcut.Length > 0 && Snippets.Any(s => s != snippet && s.SnippetScope == snippet.SnippetScope
                && s.SnippetLanguage == snippet.SnippetLanguage && s.Shortcut == snippet.Shortcut);
        }
    }
}
