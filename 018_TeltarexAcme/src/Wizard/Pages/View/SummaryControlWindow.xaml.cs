/*
 * Summary window bound to a SummaryPageViewModel built from the given action infos and missing
 * components.
 */
using Teltarex.Acme.Wizard.Pages.ViewModel;
using System.Collections.Generic;
using System.Windows;
using Acme.Actions.ActionInfo;

namespace Teltarex.Acme.Wizard.Pages.View
{
    /// <summary>
    /// Interaction logic for SummaryControlWindow.xaml
    /// </summary>
    public partial class SummaryControlWindow
    {
        public SummaryControlWindow(List<IComponentActionInfo> actionInfos, List<global::Acme.DataModel.Model.AcmeComponent> missingComponents)
        {
            InitializeComponent();
            DataContext = new SummaryPageViewModel(actionInfos, missingComponents);
            // Owned by the main window so it stays above it and is minimized and closed along with
            // it.
            this.Owner = Application.Current.MainWindow;
        }

        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
