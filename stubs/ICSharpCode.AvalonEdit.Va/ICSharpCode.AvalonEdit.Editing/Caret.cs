// Stand-in for the IDE (Teltarex Studio host): the add-in's editor control, the caret of a text area.
namespace ICSharpCode.AvalonEdit.Editing
{
    public class Caret
    {
        private readonly TextArea textArea;

        internal Caret(TextArea textArea)
        {
            this.textArea = textArea;
        }

        public TextViewPosition Position => new TextViewPosition(textArea.Document.GetLocation(textArea.CaretIndex));
    }
}
