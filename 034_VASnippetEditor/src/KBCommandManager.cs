/*
 * Registers keyboard shortcuts on a window. Each key string is parsed into a gesture and bound to
 * a small command that wraps a run delegate and an optional can-run delegate. The binding is then
 * added to the window's input bindings and recorded under a group name. Focus and click shortcuts
 * go through the same function path and add enabled-and-visible checks, so a hidden or disabled
 * control ignores its keys.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace VASnippetEditor
{
    /// <summary>
    /// The window's keyboard shortcuts: each moves the focus, clicks a button or runs a function, in a named group.
    /// </summary>
    internal class KBCommandManager
    {
        private readonly Window window;
        private readonly Dictionary<string, List<KeyBinding>> groups = new Dictionary<string, List<KeyBinding>>();

        public KBCommandManager(Window window)
        {
            this.window = window;
        }

        private class Command : ICommand
        {
            public Func<bool> Run;
            public Func<bool> CanRun;
            /// <summary>
            /// CanExecute is checked again whenever WPF raises its global RequerySuggested, so the
            /// enabled state follows focus and input changes without any notification from this
            /// class.
            /// </summary>
            public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }
            public bool CanExecute(object parameter) => CanRun == null || CanRun();
            public void Execute(object parameter) => Run();
        }

        public void AddFunc(string group, Func<bool> run, Func<bool> canRun, string[] keys)
        {
            foreach (string key in keys)
            {
                // Each key gets its own command instance. If a key string cannot be parsed, the
                // converter throws, and keys handled earlier in the same call stay bound.
                KeyBinding binding = new KeyBinding(new Command { Run = run, CanRun = canRun }, (KeyGesture)new KeyGestureConverter().ConvertFromInvariantString(key));
                window.InputBindings.Add(binding);
                if (!groups.ContainsKey(group)) groups[group] = new List<KeyBinding>();
                groups[group].Add(binding);
            }
        }

        public void AddFocus(string group, Control target, string[] keys)
        {
            AddFunc(group, () => target.Focus(), () => target.IsEnabled && target.IsVisible, keys);
        }

        /// <summary>Clicks the button, or flips the check box; canClick, when given, must allow it.</summary>
        public void AddClick(string group, ButtonBase target, Func<bool> canClick, string[] keys)
        {
            AddFunc(group, () =>
            {
                ToggleButton toggle = target as ToggleButton;
                // A toggle button is flipped before the click is raised, with an indeterminate
                // null treated as unchecked, so Click handlers already see the new state.
                if (toggle != null) toggle.IsChecked = !(toggle.IsChecked ?? false);
                target.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                return true;
            }, () => target.IsEnabled && target.IsVisible && (canClick == null || canClick()), keys);
        }
    }
}
