/*
 * Lets a view model close its window through a binding. Setting the attached Close property to
 * true on a window, or on any element inside one, closes that window, and false does nothing.
 */
namespace Teltarex.Acme.Utils.ViewModelUtils
{
  using System.Windows;

  public static class WindowCloseBehaviour
  {
    public static readonly DependencyProperty CloseProperty = DependencyProperty.RegisterAttached(
      "Close", typeof(bool), typeof(WindowCloseBehaviour), new UIPropertyMetadata(false, OnClose));

    public static void SetClose(DependencyObject target, bool value)
    {
      target.SetValue(CloseProperty, value);
    }

    private static void OnClose(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      // The callback runs only when the value changes, so it must go from false to true; a value
      // that is already true won't close the window again.
      if (e.NewValue is bool && (bool)e.NewValue)
      {
        var win = GetWindow(sender);

        if (win != null)
          win.Close();
      }
    }

    private static Window GetWindow(DependencyObject sender)
    {
      Window win = null;

      if (sender is Window)
        win = (Window)sender;
      // Falls back to the window hosting the element. If there is none, null is returned and
      // OnClose does nothing.
      if (win == null)
        win = Window.GetWindow(sender);

      return win;
    }
  }
}
