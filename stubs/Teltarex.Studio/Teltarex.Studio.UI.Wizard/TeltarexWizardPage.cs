// Stand-in for the IDE (Teltarex Studio host): one page of a wizard, a view over its view model.
using System.Windows.Controls;

namespace Teltarex.Studio.UI.Wizard
{
    public class TeltarexWizardPage
    {
        public TeltarexWizardPage(UserControl view, TeltarexWizardPageViewModel viewModel)
        {
            View = view;
            ViewModel = viewModel;
            view.DataContext = viewModel;
        }

        public UserControl View { get; }

        public TeltarexWizardPageViewModel ViewModel { get; }
    }
}
