// Stand-in for the IDE (Teltarex Studio host): the add-in's editor control, the layer over the text area where text positions are shown.
using System.Windows;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public class TextView : FrameworkElement
    {
        private readonly TextArea textArea;

        internal TextView(TextArea textArea)
        {
            this.textArea = textArea;
            IsHitTestVisible = false;
        }

        public Point GetVisualPosition(TextViewPosition position, VisualYPosition yPosition)
        {
            int offset = textArea.GetOffset(position.Location);
            Rect rect = textArea.GetRectFromCharacterIndex(offset);
            return new Point(rect.X, yPosition == VisualYPosition.LineBottom ? rect.Bottom : rect.Top);
        }
    }
}
