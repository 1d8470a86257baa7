/*
 * Describes one dialog page by names, kind, optional WPF Page and a warning text; only WarningText
 * is a dependency property, so only it notifies bindings of changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Teltarex.VsIde.AvrStudio.Debugging.Programming
{
    public class ProgDialogPage : DependencyObject
    {
        public ProgDialogPage()
        {
            // The registration gives WarningText no default, so it would start null without this
            // line; every string here starts empty instead.
            WarningText = string.Empty;
            ShortName = string.Empty;
            LongName = string.Empty;
            PageType = DialogPageType.Other;
            PageObject = null;
        }

        public string ShortName { get; set; }
        public string LongName { get; set; }
        public DialogPageType PageType { get; set; }
        public Page PageObject { get; set; }
        /// <summary>
        /// Gets or sets the warning text
        /// </summary>
        public static readonly DependencyProperty WarningTextProperty = DependencyProperty.Register("WarningText", typeof(string), typeof(ProgDialogPage));
        public string WarningText { get { return (string)GetValue(WarningTextProperty); } set { SetValue(WarningTextProperty, value); } }

        public override string ToString()
        {
            return LongName;
        }
    }
}
