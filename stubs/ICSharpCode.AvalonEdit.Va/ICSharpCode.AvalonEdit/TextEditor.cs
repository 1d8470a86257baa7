// Stand-in for the IDE (Teltarex Studio host): the add-in's editor control: the text area and the view options (kept, not drawn).
using System.Windows;
using System.Windows.Controls;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : ContentControl
    {
        public TextEditor()
        {
            Grid grid = new Grid();
            grid.Children.Add(TextArea);
            grid.Children.Add(TextArea.TextView);
            Content = grid;
        }

        public TextArea TextArea { get; } = new TextArea();

        public TextDocument Document
        {
            get { return TextArea.Document; }
            set { TextArea.Document = value; }
        }

        public bool ShowLineNumbers { get; set; }

        public bool ShowColumnRuler { get; set; }

        public bool ShowUnprintables { get; set; }

        public bool WordWrap
        {
            get { return TextArea.TextWrapping == TextWrapping.Wrap; }
            set { TextArea.TextWrapping = value ? TextWrapping.Wrap : TextWrapping.NoWrap; }
        }

        public void Select(int start, int length)
        {
            TextArea.Select(start, length);
        }

        /// <summary>
        /// Undo and Redo return nothing in this stub, unlike AvalonEdit's TextEditor, which returns
        /// whether a step was undone or redone.
        /// </summary>
        public void Undo()
        {
            Document.Undo();
        }

        public void Redo()
        {
            Document.Redo();
        }
    }
}
