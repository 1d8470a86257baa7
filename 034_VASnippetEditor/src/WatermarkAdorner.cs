/*
 * Lays a hint element over a combo box or text box. The hint shows only while the box's text is
 * empty and the box lacks keyboard focus, unless ShowWithoutFocus is set. Text changes, focus
 * changes and loading all run the same visibility test. Cleanup removes those handlers and the
 * child.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace VASnippetEditor
{
    /// <summary>
    /// Shows a hint over an empty combo box or text box.
    /// </summary>
    internal class WatermarkAdorner : Adorner
    {
        private readonly UIElement watermark;

        public WatermarkAdorner(UIElement adorned, UIElement watermark) : base(adorned)
        {
            this.watermark = watermark;
            IsHitTestVisible = false;
            // The hint is this adorner's only visual child, so it is drawn and laid out together
            // with the adorner.
            AddVisualChild(watermark);
            // Handled as a routed event, so text changes that bubble up from inside the adorned
            // element are seen too.
            adorned.AddHandler(System.Windows.Controls.Primitives.TextBoxBase.TextChangedEvent, new RoutedEventHandler(Update));
            adorned.IsKeyboardFocusWithinChanged += FocusChanged;
            Loaded += Update;
        }

        /// <summary>Shown also while the box has the focus.</summary>
        public bool ShowWithoutFocus { get; set; }

        /// <summary>
        /// Null when the element is neither a combo box nor a text box, and null counts as empty.
        /// </summary>
        private string Text => (AdornedElement as ComboBox)?.Text ?? (AdornedElement as TextBox)?.Text;

        private void FocusChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Update(sender, null);
        }

        private void Update(object sender, object e)
        {
            Visibility = string.IsNullOrEmpty(Text) && (ShowWithoutFocus || !AdornedElement.IsKeyboardFocusWithin) ? Visibility.Visible : Visibility.Hidden;
        }

        public void Cleanup()
        {
            // A new delegate for the same method on the same instance matches the one added, so
            // the removal works.
            AdornedElement.RemoveHandler(System.Windows.Controls.Primitives.TextBoxBase.TextChangedEvent, new RoutedEventHandler(Update));
            AdornedElement.IsKeyboardFocusWithinChanged -= FocusChanged;
            Loaded -= Update;
            RemoveVisualChild(watermark);
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => watermark;

        protected override Size MeasureOverride(Size constraint)
        {
            watermark.Measure(AdornedElement.RenderSize);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            watermark.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
