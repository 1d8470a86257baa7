/*
 * Makes a WebBrowser's source bindable. When the attached BindableSource string changes, the
 * browser's Source is set to a new Uri, or to null when the string is null or empty.
 */
namespace Teltarex.Acme.Wizard.Pages.ViewModel
{
  using System;
  using System.Windows;
  using System.Windows.Controls;
  
  public static class WebBrowserUtility
  {
    public static readonly DependencyProperty BindableSourceProperty =
          DependencyProperty.RegisterAttached("BindableSource", typeof(string), typeof(WebBrowserUtility), new UIPropertyMetadata(null, BindableSourcePropertyChanged));

    public static string GetBindableSource(DependencyObject obj)
    {
      return (string)obj.GetValue(BindableSourceProperty);
    }

    public static void SetBindableSource(DependencyObject obj, string value)
    {
      obj.SetValue(BindableSourceProperty, value);
    }

    public static void BindableSourcePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      // On elements that aren't WebBrowser the value is stored but has no effect.
      var browser = o as WebBrowser;
      if (browser != null)
      {
        var uri = e.NewValue as string;
        // new Uri needs an absolute URI, so a relative string such as "page.html" throws here.
        browser.Source = !string.IsNullOrEmpty(uri) ? new Uri(uri) : null;
      }
    }
  }
}
