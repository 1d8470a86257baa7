// Stand-in for the IDE (Teltarex Studio host): the add-in's theming library, thread helper.
using System.Windows;

namespace VaWPFTheming.ThreadSafe
{
    public static class ThreadHelper
    {
        /// <summary>True on the thread of the WPF application's dispatcher.</summary>
        public static bool IsUIThread => Application.Current != null && Application.Current.Dispatcher.CheckAccess();
    }
}
