/*
 * Builds the selected-extension panel and places an output logger into the OutputLoggerHost panel,
 * bound to the model's OutputLoggerControlViewModel.
 */
namespace Asf.SourceControlManager.UI.View
{
    using System.Windows.Controls;
    using GitOutputLogger.UI.ViewModel;
    using Model;

    /// <summary>
    /// Interaction logic for GitSelectedExtensionUserControl.xaml
    /// </summary>
    [Service.Interface.ExcludeFromCoverage]
    public partial class GitSelectedExtensionUserControl
    {
        public GitSelectedExtensionUserControl(GitSelectedExtensionModel selectedExtensionModel)
        {
            InitializeComponent();

            // Uses the model's own logger instance, so messages the model logs appear here.
            OutputLoggerHost.Children.Add(new OutputLoggerControl(selectedExtensionModel.OutputLoggerControlViewModel));
        }
    }
}
