// Stand-in for the IDE (Teltarex Studio host): the add-in's editor control, a caret position.
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit
{
    public struct TextViewPosition
    {
        public TextViewPosition(TextLocation location)
        {
            Location = location;
        }

        public TextLocation Location { get; }

        public int Line => Location.Line;

        public int Column => Location.Column;
    }
}
