// Stand-in for the IDE (Teltarex Studio host): the add-in's themed window base; it offers the theme's colour keys as resources.
using System.Diagnostics;
using System.Windows;

namespace VaWPFTheming
{
    public class GlowingWindow : Window
    {
        public GlowingWindow()
        {
            Resources[VSColorKeys.WindowTextKey] = SystemColors.WindowTextColor;
        }

        ~GlowingWindow()
        {
            if (TrackFinalization)
            {
                Debug.WriteLine("Finalized " + GetType().Name);
            }
        }

        /// <summary>Whether finalization is written to the debug output.</summary>
        protected virtual bool TrackFinalization => true;

        /// <summary>Themed when a theme dictionary is merged into the window's resources.</summary>
        public bool IsThemed => Resources.MergedDictionaries.Count > 0;
    }
}
