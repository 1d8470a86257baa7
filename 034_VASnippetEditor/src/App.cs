using System;
using System.Windows;

namespace VASnippetEditor
{
    /// <summary>
    /// Starts the snippet editor on its own.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            new App().Run(new MainWindow());
        }
    }
}
