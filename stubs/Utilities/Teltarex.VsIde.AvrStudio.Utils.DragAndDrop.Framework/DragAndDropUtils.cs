// Stand-in for the IDE (Teltarex Studio host): visual-tree and cursor helpers of the drag-and-drop framework.
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework
{
    public static class DragAndDropUtils
    {
        /// <summary>The element itself when it is a T, else its nearest T ancestor (null if none).</summary>
        public static T FindParentControlIncludingMe<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null && !(element is T))
            {
                element = VisualTreeHelper.GetParent(element);
            }
            return element as T;
        }

        public static T FindParentControlExcludingMe<T>(DependencyObject element) where T : DependencyObject
        {
            return element == null ? null : FindParentControlIncludingMe<T>(VisualTreeHelper.GetParent(element));
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct Win32Point
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(ref Win32Point point);

        /// <summary>The cursor's screen position.</summary>
        public static Point Win32GetCurrentCursorPosition()
        {
            var point = new Win32Point();
            GetCursorPos(ref point);
            return new Point(point.X, point.Y);
        }
    }
}
