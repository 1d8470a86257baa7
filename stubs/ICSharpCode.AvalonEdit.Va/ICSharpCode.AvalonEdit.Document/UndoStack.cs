// Stand-in for the IDE (Teltarex Studio host): the add-in's editor control, the undo history of a document.
using System.Collections.Generic;

namespace ICSharpCode.AvalonEdit.Document
{
    public class UndoStack
    {
        private readonly Stack<string> undo = new Stack<string>();
        private readonly Stack<string> redo = new Stack<string>();

        internal void Push(string oldText)
        {
            undo.Push(oldText);
            redo.Clear();
        }

        public bool CanUndo => undo.Count > 0;

        public bool CanRedo => redo.Count > 0;

        public void ClearAll()
        {
            undo.Clear();
            redo.Clear();
        }

        internal string Undo(string current)
        {
            redo.Push(current);
            return undo.Pop();
        }

        internal string Redo(string current)
        {
            undo.Push(current);
            return redo.Pop();
        }
    }
}
