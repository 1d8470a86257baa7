/*
 * Builds a list of snapshot archives from file paths, shows them in a modal dialog bound to this
 * view model, and acts on what the user selects. Loading takes exactly one selection, closes the
 * dialog, and hands the archive path to an ImportGpdscPackageWindowViewModel together with the
 * project's current CMSIS pack info. Viewing differences takes exactly two selections, unpacks
 * them into fixed Left_ and Right_ folders under the temp directory, and passes both folders to
 * FileComparer. Closing the dialog stops the comparer and deletes both folders.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Acme.DataModel.Model;
using Acme.Utils;
using Teltarex.Acme.ProjectConfig;
using Teltarex.Acme.Utils.ViewModelUtils;
using Teltarex.Acme.Wizard.Pages.View;
using Microsoft.VisualStudio.PlatformUI;

namespace Teltarex.Acme.Wizard.Pages.ViewModel
{
    public class LoadSnapshotsViewModel : ViewModelBase
    {
        public LoadSnapshotsViewModel(IEnumerable<string> listOfSnapshots,IAcmeProject  acmeProject)
        {
			_acmeProject = acmeProject;
            // A null list leaves AvailableSnapshots null rather than empty. Each path yields one
            // Snapshot holding the file name without extension, the full path and the last write
            // time as text such as 05_Mar_14_07_09, with no year.
            AvailableSnapshots = listOfSnapshots?.Select(x => new Snapshot() { Name = Path.GetFileNameWithoutExtension(x), Path = x, DateModified = new FileInfo(x).LastWriteTime.ToString("dd_MMM_HH_mm_ss") }).ToList();
            LoadSnapShotCommand = new RelayCommand<object>(this.OnLoadSnapShot);
            CancelCommand = new RelayCommand<EventArgs>(this.OnCancel);
            ViewDiffCommand = new RelayCommand<object>(this.OnViewDiff);
        }

        public List<Snapshot> AvailableSnapshots { get; set; }
        public ICommand LoadSnapShotCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        public ICommand ViewDiffCommand { get; set; }
        /// <summary>
        /// Only ShowSnapShotsWindow sets this field, so until it runs, the null-conditional Close
        /// calls do nothing.
        /// </summary>
        DialogWindow _window;
        IAcmeProject _acmeProject;
        public void ShowSnapShotsWindow()
        {
            _window = new LoadSnapshotsDialog {DataContext = this}; // SnapShotsView will automatically bind to this instance of SnapShotsViewModel.
            // The handler is attached before ShowModal, so the temp cleanup runs however the
            // dialog is closed.
            _window.Closing += BeforeClosing;
            _window.ShowModal();
        }

        private void OnCancel(EventArgs obj)
        {
            _window?.Close();
        }

        private void OnLoadSnapShot(object obj)
        {
            if (null == obj)
            {
                return;
            }

            // The parameter is expected to be the list of selected items; a non-list, an empty
            // list or more than one item is ignored.
            var objects = obj as IList<object>;
            if (objects == null || !objects.Any() || objects.Count > 1)
            {
                return;
            }
            // Closing the dialog first also runs BeforeClosing and its temp cleanup before the
            // import starts.
            _window?.Close();
			var cmsisPackInfo = new ProjectSettingsManager().ReadCurrentProjectCmsisPackInfo(_acmeProject);
            var snap = objects.First() as Snapshot;
			var packInfo = new CmsisPackInfo()
            {
                CmisPackZipFilePath = snap.Path
            };
			// Executing OkButtonClickCmd directly runs that view model's OK action with the
			// snapshot archive as the package path.
			var importToolchainWindowViewModel = new ImportGpdscPackageWindowViewModel(packInfo,cmsisPackInfo , true, null, _acmeProject);
			importToolchainWindowViewModel.OkButtonClickCmd.Execute(null);
        }

        private void OnViewDiff(object obj)
        {
            if (null == obj)
            {
                return;
            }

            var objects = obj as IList<object>;
            // Exactly two selections are required; the first becomes the left side of the
            // comparison and the second the right side.
            if (objects == null || objects.Count != 2)
            {
                return;
            }

                var selectedSnapshot1 = objects.First() as Snapshot;
                var selectedSnapshot2 = objects.Skip(1).First() as Snapshot;

                 // GetFileNameWithoutExtension leaves AtZipContents unchanged because it has no
                 // extension; folderName is already rooted, so the next Path.Combine returns it as
                 // it is.
                 var folderName = Path.Combine(Path.GetTempPath(), "Left_" + Path.GetFileNameWithoutExtension("AtZipContents"));
                var firstPath = Path.Combine(Path.GetTempPath(), folderName);

                 folderName = Path.Combine(Path.GetTempPath(), "Right_"+ Path.GetFileNameWithoutExtension("AtZipContents"));
                var secondPath = Path.Combine(Path.GetTempPath(), folderName);

                // Earlier contents are removed so each comparison shows only the two archives just
                // unpacked.
                Utilities.DeleteDirectory(firstPath);
                Utilities.DeleteDirectory(secondPath);

                Utilities.Decompress(selectedSnapshot1.Path, firstPath, true);
                Utilities.Decompress(selectedSnapshot2.Path, secondPath, true);
                FileComparer.CompareFiles(firstPath, secondPath, "/wr");
        }

        private void BeforeClosing(object sender, CancelEventArgs e)
        {
             // The comparer is stopped before its folders are deleted; the two paths are rebuilt
             // the same way as in OnViewDiff and must stay in step with it.
             FileComparer.QuitProcess();
             var folderName = Path.Combine(Path.GetTempPath(), "Left_" + Path.GetFileNameWithoutExtension("AtZipContents"));
             var firstPath = Path.Combine(Path.GetTempPath(), folderName);

             folderName = Path.Combine(Path.GetTempPath(), "Right_" + Path.GetFileNameWithoutExtension("AtZipContents"));
             var secondPath = Path.Combine(Path.GetTempPath(), folderName);

             Utilities.DeleteDirectory(firstPath);
             Utilities.DeleteDirectory(secondPath);
        }
    }

    /// <summary>
    /// DateModified is preformatted text, not a date, so anything ordering by it compares strings.
    /// </summary>
    public class Snapshot
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public string DateModified { get; set; }
    }
}
