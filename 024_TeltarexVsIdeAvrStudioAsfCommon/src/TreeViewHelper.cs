namespace Teltarex.VsIde.AvrStudio.Asf.Common
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using EventArg;

    /// <summary>
    /// Attached properties that keep track of the selected item of a tree view
    /// and pass selection changes on to a bound command.
    /// </summary>
    public class TreeViewHelper
    {
        /// <summary>
        /// SelectedItemProperty initialized value.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
        DependencyProperty.RegisterAttached("SelectedItem", typeof(Object),
        typeof(TreeViewHelper), new UIPropertyMetadata(null, SelectionChanged));

        /// <summary>
        /// The command executed with the wrapped property change when the selected item changes.
        /// </summary>
        public static readonly DependencyProperty SelectedItemChangedProperty =
        DependencyProperty.RegisterAttached("SelectedItemChanged", typeof(ICommand),
        typeof(TreeViewHelper), new UIPropertyMetadata(null, CommandAttached));

        public static Object GetSelectedItem(DependencyObject obj)
        {
            return obj.GetValue(SelectedItemProperty);
        }

        public static void SetSelectedItem(DependencyObject obj, Object value)
        {
            obj.SetValue(SelectedItemProperty, value);
        }

        public static ICommand GetSelectedItemChanged(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(SelectedItemChangedProperty);
        }

        public static void SetSelectedItemChanged(DependencyObject obj, ICommand value)
        {
            obj.SetValue(SelectedItemChangedProperty, value);
        }

        /// <summary>
        /// A tree view's own SelectedItem is read-only, so the first command attached to it
        /// hooks its SelectedItemChanged event to copy the selection into the attached property.
        /// </summary>
        private static void CommandAttached(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TreeView view = obj as TreeView;
            if (view != null && e.OldValue == null && e.NewValue != null)
            {
                view.SelectedItemChanged += (sender, e2) => SetSelectedItem(view, e2.NewValue);
            }
        }

        private static void SelectionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ICommand action = GetSelectedItemChanged(obj);
            if (action != null && action.CanExecute(null))
            {
                action.Execute(new DependencyPropertyEventArgs(e));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewHelper" /> class.
        /// </summary>
        public TreeViewHelper()
        {
        }
    }
}
