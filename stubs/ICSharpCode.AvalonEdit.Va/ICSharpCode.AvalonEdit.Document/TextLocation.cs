// Stand-in for the IDE (Teltarex Studio host): the add-in's editor control, a line and column (both from 1).
namespace ICSharpCode.AvalonEdit.Document
{
    public struct TextLocation
    {
        public TextLocation(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; }

        public int Column { get; }

        public static bool operator ==(TextLocation a, TextLocation b) => a.Line == b.Line && a.Column == b.Column;

        public static bool operator !=(TextLocation a, TextLocation b) => !(a == b);

        public override bool Equals(object obj) => obj is TextLocation && this == (TextLocation)obj;

        public override int GetHashCode() => Line * 1000 + Column;
    }
}
