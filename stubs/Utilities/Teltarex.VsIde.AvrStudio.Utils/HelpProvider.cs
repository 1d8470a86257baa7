// Stand-in for the IDE (Teltarex Studio host): the F1 help keyword attached to a control.
namespace Teltarex.VsIde.AvrStudio.Utils
{
    using System.Windows;

    public static class HelpProvider
    {
        public static readonly DependencyProperty HelpStringProperty =
            DependencyProperty.RegisterAttached("HelpString", typeof(string), typeof(HelpProvider));

        public static string GetHelpString(DependencyObject obj)
        {
            return (string)obj.GetValue(HelpStringProperty);
        }

        public static void SetHelpString(DependencyObject obj, string value)
        {
            obj.SetValue(HelpStringProperty, value);
        }
    }
}
