/*
 * Code-behind for the log view; it binds the passed OutputLoggerControlViewModel as DataContext so
 * the XAML can show its ConsoleOutput text.
 */
namespace Asf.SourceControlManager.UI.View
{
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using GitOutputLogger.UI.ViewModel;
    using Microsoft.VisualStudio.PlatformUI;

    /// <summary>
    ///     Interaction logic for OutputLoggerControl.xaml
    /// </summary>
    [Service.Interface.ExcludeFromCoverage]
    public partial class OutputLoggerControl
    {
        public OutputLoggerControl(OutputLoggerControlViewModel outputLoggerControlViewModel)
        {
            InitializeComponent();
            DataContext = outputLoggerControlViewModel;
        }
    }
}
