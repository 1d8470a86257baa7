// Stand-in for the IDE (Teltarex Studio host): the add-in's window helpers: F1 help and text boxes that select all on focus.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VaWPFTheming
{
    public static class WindowHelp
    {
        public interface IHelpWindow
        {
            bool ShowHelp();
        }

        /// <summary>F1 calls the window's ShowHelp.</summary>
        public static void SetWindowHelpCaption(Window window)
        {
            IHelpWindow helpWindow = window as IHelpWindow;
            if (helpWindow != null)
            {
                RoutedCommand help = new RoutedCommand();
                window.CommandBindings.Add(new CommandBinding(help, (s, e) => helpWindow.ShowHelp()));
                window.InputBindings.Add(new KeyBinding(help, Key.F1, ModifierKeys.None));
            }
        }

        public static void MakeTextBoxAutoselectOnFocus(TextBox textBox, bool enable)
        {
            textBox.GotKeyboardFocus -= SelectAll;
            if (enable)
            {
                textBox.GotKeyboardFocus += SelectAll;
            }
        }

        private static void SelectAll(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }
    }
}
