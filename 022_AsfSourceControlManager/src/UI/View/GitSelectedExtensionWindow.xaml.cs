/*
 * Hosts the update panel in a Visual Studio dialog window and routes both close paths through
 * ConfirmClose. The model's close button event calls Close, which raises Closing. There, a true
 * result from ConfirmClose cancels the close while an update is running.
 */
namespace Asf.SourceControlManager.UI.View
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using Microsoft.VisualStudio.PlatformUI;
    using Model;

    /// <summary>
    /// Interaction logic for GitSelectedExtensionWindow.xaml
    /// </summary>
    [Service.Interface.ExcludeFromCoverage]
    public partial class GitSelectedExtensionWindow: DialogWindow
    {
        public GitSelectedExtensionModel GitSelectedExtensionModel;

        public GitSelectedExtensionWindow(GitSelectedExtensionModel gitSelectedExtensionModel)
        {
            InitializeComponent();
            GitSelectedExtensionModel = gitSelectedExtensionModel;
            SetDataContext();
        }

        private void SelectedExtensionModelCloseButtonClicked(object sender, EventArgs e)
        {
            Close();
        }


        private void SetDataContext()
        {
            MainGrid.Children.Add(new GitSelectedExtensionUserControl(GitSelectedExtensionModel));
            GitSelectedExtensionModel.CloseButtonClicked += SelectedExtensionModelCloseButtonClicked;
            Closing += GitSelectedExtensionWindowClosing;
            DataContext = GitSelectedExtensionModel;
        }

        private void GitSelectedExtensionWindowClosing(object sender, CancelEventArgs e)
        {
            // For example, answering No to the stop question during an update sets Cancel to true,
            // and the window stays open.
            e.Cancel = GitSelectedExtensionModel.ConfirmClose();
        }

    }
}
