/*
 * Draws a red rectangle, 1.5 units wide, over the adorned element's bounds while Shown is true,
 * and lets mouse input pass through to the element.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace VASnippetEditor
{
    /// <summary>
    /// A red frame around an element whose input is wrong.
    /// </summary>
    internal class RedAdorner : Adorner
    {
        private bool shown;

        public RedAdorner(UIElement adorned, bool shown) : base(adorned)
        {
            this.shown = shown;
            IsHitTestVisible = false;
        }

        public bool Shown
        {
            get { return shown; }
            // WPF keeps the last rendering, so changing the flag must invalidate the visual for
            // the frame to appear or disappear.
            set { shown = value; InvalidateVisual(); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (shown)
            {
                drawingContext.DrawRectangle(null, new Pen(Brushes.Red, 1.5), new Rect(AdornedElement.RenderSize));
            }
        }
    }
}
