// Stand-in for the IDE (Teltarex Studio host): the add-in's editor control, the editable area: a text box over the document.
using System.Windows.Controls;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.Editing
{
    public class TextArea : TextBox
    {
        private TextDocument document = new TextDocument();

        public TextArea()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            IsUndoEnabled = false;
            TextView = new TextView(this);
            Caret = new Caret(this);
            TextChanged += (s, e) => document.Text = Text;
            document.TextChanged += OnDocumentChanged;
        }

        public TextView TextView { get; }

        public Caret Caret { get; }

        public TextDocument Document
        {
            get { return document; }
            set
            {
                document.TextChanged -= OnDocumentChanged;
                // A null document is swapped for a new empty one in this stub, while AvalonEdit
                // accepts null and then shows no document.
                document = value ?? new TextDocument();
                document.TextChanged += OnDocumentChanged;
                Text = document.Text;
            }
        }

        private void OnDocumentChanged(object sender, System.EventArgs e)
        {
            if (Text != document.Text) Text = document.Text;
        }

        internal int GetOffset(TextLocation location)
        {
            int offset = GetCharacterIndexFromLineIndex(System.Math.Max(0, location.Line - 1));
            return System.Math.Max(0, offset) + location.Column - 1;
        }
    }
}
