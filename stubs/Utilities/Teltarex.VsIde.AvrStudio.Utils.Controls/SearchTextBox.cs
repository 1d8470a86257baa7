// Stand-in for the IDE (Teltarex Studio host): the IDE's search box, raising Search as the text changes.
namespace Teltarex.VsIde.AvrStudio.Utils.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public class SearchTextBox : TextBox
    {
        public static readonly RoutedEvent SearchEvent =
            EventManager.RegisterRoutedEvent("Search", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchTextBox));

        public event RoutedEventHandler Search
        {
            add { AddHandler(SearchEvent, value); }
            remove { RemoveHandler(SearchEvent, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            RaiseEvent(new RoutedEventArgs(SearchEvent));
        }
    }
}
