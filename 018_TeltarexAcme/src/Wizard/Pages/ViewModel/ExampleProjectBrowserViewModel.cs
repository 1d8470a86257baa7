/*
 * Shows the examples offered by an example provider. Opening one downloads it, closes the browser,
 * and passes the downloaded archive to the import wizard. Listing errors go to the status service,
 * while errors from the download reach the caller of the command.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Acme.DataModel.Model;
using Teltarex.Acme.Server;
using Teltarex.Acme.Utils;
using Teltarex.Acme.Utils.ViewModelUtils;
using Teltarex.Studio.Services;

namespace Teltarex.Acme.Wizard.Pages.ViewModel
{
    /// <summary>Lists the examples of the START server; opening one downloads it as an .atzip and imports it.</summary>
    public class ExampleProjectBrowserViewModel : ViewModelBase
    {
        private readonly IExampleProvider _exampleProvider;
        private readonly Action _close;
        private List<IExampleProjectInfo> _examples;

        public ExampleProjectBrowserViewModel(IExampleProvider exampleProvider, Action close)
        {
            _exampleProvider = exampleProvider;
            _close = close;
            // No canExecute is given, so the command is always enabled.
            OpenExampleCmd = new RelayCommand<object>(OpenExample);
        }

        public List<IExampleProjectInfo> Examples
        {
            get { return _examples; }
            private set
            {
                _examples = value;
                // Raising PropertyChanged makes the list control rebind when the list is replaced.
                OnPropertyChanged("Examples");
            }
        }

        public IExampleProjectInfo SelectedExample { get; set; }

        public ICommand OpenExampleCmd { get; }

        public void Initialize()
        {
            try
            {
                Examples = _exampleProvider.GetAvailableProjects();
            }
            catch (Exception e)
            {
                // On failure, Examples keeps its previous value, which is null before the first
                // successful listing.
                ATServiceProvider.StatusService?.ReportStatus(new Status((long)StatusID.Utilities, StatusSeverity.Error, "Could not list the examples: " + e.Message, e));
            }
        }

        private void OpenExample(object parameter)
        {
            // A parameter from the command binding takes precedence over the selected item. With
            // neither, nothing happens.
            var example = parameter as IExampleProjectInfo ?? SelectedExample;
            if (example == null)
                return;
            // The download comes before _close, so a download that throws leaves the browser open.
            // The browser is closed before the import wizard opens.
            var atzip = _exampleProvider.DownloadProject(example);
            _close();
            AcmeImporterInvoker.InvokeAcmeImporterHostUi(new CmsisPackInfo { CmisPackZipFilePath = atzip });
        }
    }
}
