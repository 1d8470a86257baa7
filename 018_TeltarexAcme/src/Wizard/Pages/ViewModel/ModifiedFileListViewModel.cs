/*
 * Backs a dialog that lists project files that differ from imported ones and lets the user pick
 * which ones to overwrite. The lists come from a ModifiedFileListModel, and the properties return
 * that model's own list objects. The OK and Cancel commands set DialogResult and then raise Close,
 * so the owner of the window closes it and reads the result and the lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Acme.DataModel.Model;
using Acme.Utils;
using Teltarex.Acme.Utils.ViewModelUtils;

namespace Teltarex.Acme.Wizard.Pages.ViewModel
{
    public class ModifiedFileListViewModel
    {
        /// <summary>
        /// This starts as OK, so a dialog closed without either button still reads as OK.
        /// </summary>
        public DialogResult DialogResult;
        private readonly ModifiedFileListModel _modifiedFileListModel;

        public ModifiedFileListViewModel(ModifiedFileListModel modifiedFileListModel)
        {
            DialogResult = DialogResult.OK;
            _modifiedFileListModel = modifiedFileListModel;

            OkButtonClickCmd = new RelayCommand<EventArgs>(ButtonOkClick);
            CancelButtonClickCmd = new RelayCommand<EventArgs>(ButtonCancelClick);
        }

        public ModifiedFileListViewModel(List<ModifiedFileItem> strModifiedFileList)
            : this(new ModifiedFileListModel(strModifiedFileList))
        { }

        #region Commands

        /// <summary>
        /// Both buttons raise this event only after setting DialogResult, so a handler can read the
        /// chosen result.
        /// </summary>
        public event EventHandler Close;

        public System.Windows.Input.ICommand OkButtonClickCmd { get; set; }

        public System.Windows.Input.ICommand CancelButtonClickCmd { get; set; }

        #endregion

        public string Message
        {
            get
            {
                var message = new StringBuilder();
                message.AppendLine("There are differences between some of the imported Teltarex Start files and the corresponding files in your project.");
                message.AppendLine(string.Empty);
                message.AppendLine("Please select the files you would like to overwrite from the list below.");
                return message.ToString();
            }

        }

        /// <summary>
        /// The value is only stored here; nothing in this class reads it.
        /// </summary>
        public bool BackupOverwrittenFiles { get; set; }

        public List<ModifiedFileItem> ModifiedFileList
        {
            get { return this._modifiedFileListModel.ModifiedFileList; }
        }

        public List<ModifiedFileItem> FileListToOverwrite
        {
            get { return this._modifiedFileListModel.FileListToOverwrite; }
        }

        public List<ModifiedFileItem> FileListToKeep
        {
            get { return this._modifiedFileListModel.FileListToKeep; }
        }

        void ButtonOkClick(EventArgs eventArgs)
        {
            DialogResult = DialogResult.OK;
            FireClose();
        }

        void ButtonCancelClick(EventArgs eventArgs)
        {
            DialogResult = DialogResult.Cancel;
            FireClose();
        }

        private void FireClose()
        {
            // If there are no subscribers, nothing happens, but DialogResult still holds the
            // chosen value.
            if (Close != null) Close(this, new EventArgs());
        }
    }
}
