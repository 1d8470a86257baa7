using System.Text.RegularExpressions;
using System.Xml.Serialization;
using ICSharpCode.AvalonEdit.Document;

namespace VASnippetEditor
{
    /// <summary>
    /// One snippet: title, shortcuts, description and code, of a scope and a language.
    /// </summary>
    public class Snippet
    {
        public enum Scope { Private, Shared }

        /// <summary>End marks "no language chosen".</summary>
        public enum Language { Cpp, CSharp, Basic, Html, JavaScript, Text, End }

        public const string DefaultTitle = "New snippet";

        [XmlIgnore]
        public Scope SnippetScope { get; set; }

        public Language SnippetLanguage { get; set; }

        public string Title { get; set; } = string.Empty;

        public string Shortcut { get; set; } = string.Empty;

        public string SpecialShortcut { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public string Code
        {
            get { return CodeDocument.Text; }
            set { CodeDocument.Text = value; }
        }

        [XmlIgnore]
        public TextDocument CodeDocument { get; } = new TextDocument();

        [XmlIgnore]
        public bool IsNew { get; set; }

        [XmlIgnore]
        public string FullShortcut => (Shortcut + " " + SpecialShortcut).Trim();

        /// <summary>The shortcut becomes the code's first word, as typing it brings the snippet back.</summary>
        public void SetShortcutByCode()
        {
            Shortcut = Regex.Match(Code ?? string.Empty, @"\w+").Value;
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(FullShortcut) ? Title : Title + " (" + FullShortcut + ")";
        }
    }
}
