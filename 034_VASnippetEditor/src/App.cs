using System;
using System.Windows;

namespace VASnippetEditor
{
    /// <summary>
    /// Starts the snippet editor on its own: the snippet folder and, where given, the shared snippet folder are
    /// its command-line arguments.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main(string[] args)
        {
            new App().Run(new MainWindow(EditorParams.FromArguments(args)));
        }
    }
}
