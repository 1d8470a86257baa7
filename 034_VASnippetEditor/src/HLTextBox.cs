/*
 * Turns the box light pink while a warning holds and puts back whatever background it had before;
 * the saved brush also serves as the highlight flag.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace VASnippetEditor
{
    /// <summary>
    /// A text box that can be highlighted to warn about its text.
    /// </summary>
    public class HLTextBox : TextBox
    {
        private Brush normalBackground;

        public bool Highlighted
        {
            get { return normalBackground != null; }
            set
            {
                // Setting the current value again returns early, so a second true cannot overwrite
                // the saved brush with the pink one.
                if (value == Highlighted) return;
                if (value)
                {
                    normalBackground = Background;
                    Background = Brushes.LightPink;
                }
                else
                {
                    Background = normalBackground;
                    normalBackground = null;
                }
            }
        }
    }
}
