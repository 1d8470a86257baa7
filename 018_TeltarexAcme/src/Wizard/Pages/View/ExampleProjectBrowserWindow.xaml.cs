/*
 * Code-behind for a dialog that creates and binds an ExampleProjectBrowserViewModel, which
 * receives an example provider and a callback that closes the window.
 */
using System.Windows;
using Microsoft.VisualStudio.PlatformUI;
using Teltarex.Acme.Server;
using Teltarex.Acme.Wizard.Pages.ViewModel;

namespace Teltarex.Acme.Wizard.Pages.View
{
    /// <summary>
    /// Interaction logic for ExampleProjectBrowserWindow.xaml
    /// </summary>
    public partial class ExampleProjectBrowserWindow : DialogWindow
    {
        private readonly ExampleProjectBrowserViewModel _viewModel;

        public ExampleProjectBrowserWindow()
        {
            InitializeComponent();

            // The lambda lets the view model close the window without holding a reference to it.
            _viewModel = new ExampleProjectBrowserViewModel(new AcmeExampleProvider(new HttpRequestHandler()), () => base.Close());
            DataContext = _viewModel;

            // Initialization waits until the window has loaded, not construction time.
            Loaded += (sender, e) => _viewModel.Initialize();
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            base.Close();
        }
    }
}
