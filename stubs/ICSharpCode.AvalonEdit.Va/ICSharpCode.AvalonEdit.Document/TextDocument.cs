// Stand-in for the IDE (Teltarex Studio host): the add-in's editor control, the text of a document with its undo history.
using System;

namespace ICSharpCode.AvalonEdit.Document
{
    public class TextDocument
    {
        private string text = string.Empty;

        public event EventHandler TextChanged;

        public UndoStack UndoStack { get; } = new UndoStack();

        public string Text
        {
            get { return text; }
            set
            {
                // A null value becomes an empty string in this stub, unlike AvalonEdit, which
                // throws on a null Text.
                value = value ?? string.Empty;
                if (value != text)
                {
                    UndoStack.Push(text);
                    SetText(value);
                }
            }
        }

        private void SetText(string value)
        {
            text = value;
            TextChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Undo()
        {
            if (UndoStack.CanUndo) SetText(UndoStack.Undo(text));
        }

        public void Redo()
        {
            if (UndoStack.CanRedo) SetText(UndoStack.Redo(text));
        }

        public TextLocation GetLocation(int offset)
        {
            int line = 1, column = 1;
            for (int i = 0; i < offset && i < text.Length; i++)
            {
                // Only '\n' ends a line in this stub; AvalonEdit also counts "\r" and "\r\n" as
                // line breaks.
                if (text[i] == '\n') { line++; column = 1; } else { column++; }
            }
            return new TextLocation(line, column);
        }
    }
}
