using ICSharpCode.AvalonEdit;

namespace VASnippetEditor
{
    /// <summary>
    /// Finds the $placeholder$ of a snippet's code at an editor position.
    /// </summary>
    internal static class AvalonEditHandler
    {
        internal class StartAndLength
        {
            public int Start;
            public int Length;
        }

        /// <summary>
        /// The placeholder that the position is in or touches, with its dollars when withDollars, else
        /// without; ident gets its offset and length in the document (dollars included when includeDollars).
        /// </summary>
        public static string PlaceholderFromPosition(TextEditor editor, TextViewPosition position, bool includeDollars, bool withDollars, StartAndLength ident)
        {
            string text = editor.Document.Text;
            int lineStart = 0;
            for (int line = 1; line < position.Line; line++) lineStart = text.IndexOf('\n', lineStart) + 1;
            int caret = lineStart + position.Column - 1;
            int lineEnd = text.IndexOf('\n', lineStart);
            if (lineEnd < 0) lineEnd = text.Length;
            for (int open = text.IndexOf('$', lineStart); open >= 0 && open < lineEnd; open = text.IndexOf('$', open + 1))
            {
                int close = text.IndexOf('$', open + 1);
                if (close < 0 || close >= lineEnd) break;
                if (open <= caret && caret <= close + 1)
                {
                    ident.Start = includeDollars ? open : open + 1;
                    ident.Length = includeDollars ? close - open + 1 : close - open - 1;
                    return withDollars ? text.Substring(open, close - open + 1) : text.Substring(open + 1, close - open - 1);
                }
                open = close;
            }
            return null;
        }
    }
}
