namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ViewModel
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Common.EventArg;

    /// <summary>
    /// Attached properties that keep track of the selected item of a tab control
    /// and pass selection changes on to a bound command.
    /// </summary>
    public class TabViewHelper
    {
        #region declare variable
        /// <summary>
        /// SelectedItemProperty initialized value.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
        DependencyProperty.RegisterAttached("SelectedItem", typeof(Object),
        typeof(TabViewHelper), new UIPropertyMetadata(null, SelectionChanged));
        #endregion

        /// <summary>
        /// Gets Selected Item.
        /// </summary>
        /// <param name="obj"> dependency object value.</param>
        /// <returns>object selected item.</returns>
        public static Object GetSelectedItem(DependencyObject obj)
        {
            return obj.GetValue(SelectedItemProperty);
        }

        /// <summary>
        /// Sets Selected Item.
        /// </summary>
        /// <param name="obj"> dependency object value.</param>
        /// <param name="value">Selected Item Object.</param>
        public static void SetSelectedItem(DependencyObject obj, Object value)
        {
            obj.SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// Called when the selected item of a tab control changes to a non-null value.
        /// Keeps the attached selected item in sync and executes the selection changed command.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <param name="e">Depedency Property Changed event argument.</param>
        private static void SelectionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Changes on anything that is not a TabControl, or changes to null, are ignored. In
            // those cases the command is not executed either.
            if (obj is TabControl == false || e.NewValue == null)
            {
                return;
            }

            TabControl view = obj as TabControl;
            // This handler is attached each time the attached value changes to a non-null value on
            // the tab control. It copies the control's own selection back into the attached
            // property.
            view.SelectionChanged += (sender, e2) =>
                {
                    // Only the first added item is taken. A selection change that adds no items
                    // leaves the attached value as it is.
                    if (e2.AddedItems.Count > 0) SetSelectedItem(view, e2.AddedItems[0]);
                };

            // The command comes from the SelectionChanged attached property on the same control.
            // When none is set, the change only updates the attached value.
            ICommand action = (ICommand)view.GetValue(SelectionChangedProperty);
            if (action != null && action.CanExecute(null))
            {
                // CanExecute is checked with null. The command itself receives the wrapped
                // property change, which carries both the old and the new selected item.
                action.Execute(new DependencyPropertyEventArgs(e));
            }
        }

        #region For Selection changed event.
        /// <summary>
        /// field selection changed property value.
        /// </summary>
        public static readonly DependencyProperty SelectionChangedProperty =
        DependencyProperty.RegisterAttached("SelectionChanged", typeof(ICommand),
        typeof(TabViewHelper));

        /// <summary>
        /// Gets the selection changed.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <returns>selection changed value.</returns>
        public static ICommand GetSelectionChanged(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(SelectionChangedProperty);
        }

        /// <summary>
        /// Sets the selection changed.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <param name="value">value attach with dependency object.</param>
        public static void SetSelectionChanged(DependencyObject obj, ICommand value)
        {
            obj.SetValue(SelectionChangedProperty, value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TabViewHelper" /> class.
        /// </summary>
        public TabViewHelper()
        {
        }
        #endregion
    }
}
