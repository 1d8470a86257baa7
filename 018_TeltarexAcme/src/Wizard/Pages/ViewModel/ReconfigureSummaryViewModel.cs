/*
 * Gathers what a re-configure is about to do for a confirmation dialog: the add and remove action
 * descriptions, the edited files with their overwrite choice, and the backup settings. The OK and
 * Cancel commands record the dialog result and then raise Close. ClearSelections reads that
 * recorded result, so it means something only after a command has run. Before that the result is
 * Cancel, and every selection would be cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using Acme.Actions.ActionInfo;
using Acme.DataModel.Model;
using Acme.Utils;
using Teltarex.Acme.ProjectConfig;
using Teltarex.Acme.Utils.ViewModelUtils;

namespace Teltarex.Acme.Wizard.Pages.ViewModel
{
    /// <summary>
    /// The summary shown before a re-configure: the actions to run, the user-edited files (each one
    /// selected to be overwritten or kept) and whether a snapshot of the project is taken first.
    /// </summary>
    public class ReconfigureSummaryViewModel : ViewModelBase
    {
        private readonly ModifiedFileListModel _modifiedFileListModel;

        public ReconfigureSummaryViewModel(List<IComponentActionInfo> actionInfos, CmsisPackInfo newCmsisPackInfo, CmsisPackInfo oldCmsisPackInfo,
                                           ModifiedFileListModel modifiedFileListModel, IAcmeProject project)
        {
            _modifiedFileListModel = modifiedFileListModel;
            // Only the descriptions are kept, and actions of any type other than Add or Remove
            // appear in neither list.
            AddActions = actionInfos.Where(a => a.ActionType == ActionType.Add).Select(a => a.ActionDescription).ToList();
            RemoveActions = actionInfos.Where(a => a.ActionType == ActionType.Remove).Select(a => a.ActionDescription).ToList();
            // A backup is offered only for an existing project; without one the backup file name
            // is empty.
            IsBackupRequired = project != null;
            BackupFileName = project != null ? ProjectVersionController.GetNextFileNameSuggestion(project) : string.Empty;
            // Cancel is the starting value, so closing the window without either command counts as
            // a cancel for ClearSelections.
            DialogResult = DialogResult.Cancel;
            OkButtonClickCmd = new RelayCommand<EventArgs>(e => FireClose(DialogResult.OK));
            CancelButtonClickCmd = new RelayCommand<EventArgs>(e => FireClose(DialogResult.Cancel));
        }

        public event EventHandler Close;

        public ICommand OkButtonClickCmd { get; }

        public ICommand CancelButtonClickCmd { get; }

        public DialogResult DialogResult { get; private set; }

        public List<string> AddActions { get; }

        public List<string> RemoveActions { get; }

        /// <summary>
        /// With no model, each read returns a new empty list, so changes made to it are not kept.
        /// </summary>
        public List<ModifiedFileItem> ModifiedFileList => _modifiedFileListModel?.ModifiedFileList ?? new List<ModifiedFileItem>();

        public string Message => ModifiedFileList.Any()
            ? "These project files were changed since the last import. Select the files to overwrite; the others are kept."
            : "No project file was changed since the last import.";

        public bool IsBackupRequired { get; set; }

        public string BackupFileName { get; set; }

        /// <summary>Closing without OK keeps every edited file.</summary>
        public void ClearSelections()
        {
            if (DialogResult == DialogResult.OK)
                return;
            foreach (var item in ModifiedFileList)
                item.IsSelected = false;
        }

        private void FireClose(DialogResult result)
        {
            // The result is set before Close fires so that handlers of Close read the final value.
            DialogResult = result;
            Close?.Invoke(this, EventArgs.Empty);
        }
    }
}
