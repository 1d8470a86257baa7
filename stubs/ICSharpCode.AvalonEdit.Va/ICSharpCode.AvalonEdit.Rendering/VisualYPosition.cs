// Stand-in for the IDE (Teltarex Studio host): the add-in's editor control, which edge of a line a position names.
namespace ICSharpCode.AvalonEdit.Rendering
{
    public enum VisualYPosition
    {
        LineTop,
        LineBottom
    }
}
