/*
 * Provides the wizard page where the user decides whether to back up before conversion and picks
 * the backup folder. Every read and write goes through the wizard's shared State, cast to
 * ConversionState, so that state must be a ConversionState or the cast throws
 * InvalidCastException. LoadPage copies BackupChosen into two opposing checkboxes and shows the
 * project path as the default location. The checkbox handlers write the choice back, and the
 * browse handler stores a picked folder in both the text box and BackupPath.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Asf.Service.Interface;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.AsfWizardElements;
using Teltarex.VsIde.AvrStudio.Utils;
using Teltarex.VsIde.AvrStudio.AvrProjectManager;
#pragma warning disable 1591

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement.Conversion
{
    /// <summary>
    /// Interaction logic for AsfConversionBackupControl.xaml
    /// </summary>
    [ExcludeFromCoverageAttribute]
    public partial class AsfConversionBackupControl : UserControl, IAsfWizardPage
    {
        /// <summary>
        /// Position of this page in the wizard, as passed to the two-argument constructor.
        /// </summary>
        private int _pageIndex;
        /// <summary>
        /// Set only by the two-argument constructor; LoadPage and the event handlers dereference
        /// it, so they need that constructor to have been used.
        /// </summary>
        private IAsfWizard _wizard;
        private string _pageTitle;
        private string _pageSubTitle;

        /// <summary>
        /// Starting with an empty delegate lets these events be raised without a null check.
        /// </summary>
        public event EventHandler<AsfWizardPopupEventArgs> PopupShow = delegate { };
        public event EventHandler<AsfWizardPopupEventArgs> PopupClose = delegate { };

        public AsfConversionBackupControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the fixed title "Conversion Backup"; the subtitle stays null until PageSubTitle is
        /// set.
        /// </summary>
        public AsfConversionBackupControl(IAsfWizard wizard, int index)
        {
            this._wizard = wizard;
            this._pageIndex = index;
            _pageTitle = "Conversion Backup";
            this.InitializeComponent();
        }

        #region IAsfWizardPage Members

        public IAsfWizardState State
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public void Initialize(IAsfWizardState state)
        {
        }

        public void Initialize()
        {
        }

        public void LoadPage()
        {
            // Starts from ConversionState's default of true unless a handler changed it on an
            // earlier visit.
            bool isBackupChecked = ((ConversionState)_wizard.State).BackupChosen;
            this.CheckboxBackup.IsChecked = isBackupChecked;
            // The source is a plain bool, so IsChecked is never null here and the second box is
            // always the exact inverse of the first.
            this.CheckboxNoBackup.IsChecked = !(this.CheckboxBackup.IsChecked);

            // Only the text box changes; BackupPath in the state keeps its own value, the Personal
            // folder by default, until the browse handler stores a folder.
            TextBoxLocForBackup.Text = GetDefaultBackupPath();
        }

        public void LeavePage()
        {
        }

        public void RefreshPage()
        {
                throw new NotImplementedException();
        }

        /// <summary>
        /// Returns false with an empty reason, telling the caller the page cannot be left.
        /// </summary>
        public bool TryLeavePage(out string reason)
        {
            reason = "";
            return false;
        }

        public void SetFocusToDefaultControl()
        {
                throw new NotImplementedException();
        }

        public event EventHandler<EventArgs> PageTitleChanged;
        public event EventHandler<EventArgs> PageSubTitleChanged;

        public string PageTitle
        {
            get
            {
                return _pageTitle;
            }

            set
            {
                _pageTitle = value;
                // Unlike PopupShow, this event has no default handler, so it is null while nobody
                // subscribes.
                if (PageTitleChanged != null)
                {
                    PageTitleChanged(this, EventArgs.Empty);
                }
            }
        }

        public string PageSubTitle
        {
            get
            {
                return _pageSubTitle;
            }

            set
            {
                _pageSubTitle = value;
                if (PageSubTitleChanged != null)
                {
                    PageSubTitleChanged(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Event Members and Helper Functions

        /// <summary>
        /// Browse Backup Folder Path Event
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Arguments</param>
        private void BrowseBackupFolderPath_Click(object sender, RoutedEventArgs e)
        {
            IDialogService service = ATServiceProvider.DialogService;
            // Without a dialog service the click does nothing and the current path stays.
            if (service == null)
            {
                return;
            }
            
            string folderName = null;
            try
            {
                // The dialog opens in a Branding.DisplayName subfolder of the user's Personal
                // folder, for example Documents combined with that name.
                folderName = service.ShowEnhancedFolderBrowserDialog("Select backup folder", System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Branding.DisplayName));
            }
            catch (System.Exception ex)
            {
                // The error goes to the status service with code 14000 at Serious severity;
                // folderName stays null, so the path is left unchanged.
                ATServiceProvider.StatusService.ReportStatusInteractive(new Status(14000, StatusSeverity.Serious, ex.Message, ex));
            }

            // A null result, from a cancelled dialog or a caught exception, keeps both the text
            // box and BackupPath as they were.
            if (folderName != null)
            {
                TextBoxLocForBackup.Text = folderName;
                ((ConversionState)_wizard.State).BackupPath = TextBoxLocForBackup.Text;
            }
        }

        /// <summary>
        /// Returns the Recommended Create ASF Backup location
        /// </summary>
        /// <returns>Recommended Upgrade ASFs backup location</returns>
        private string GetDefaultBackupPath()
        {
            // ProjectPath has no default in ConversionState, so this returns null unless some
            // other code set it first.
            return ((ConversionState)_wizard.State).ProjectPath;
        }

        /// <summary>
        /// Set the option if User does not want to backup framework
        /// </summary>
        /// <param name="sender">-</param>
        /// <param name="e">-</param>
        private void CheckboxNoBackup_Checked(object sender, RoutedEventArgs e)
        {
            // Records that no backup should be made.
            SetBackUpOption(false);
        }

        /// <summary>
        /// Set the option if User does want to backup framework
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckboxBackup_Checked(object sender, RoutedEventArgs e)
        {
            // Records that a backup should be made.
            SetBackUpOption(true);
        }

        /// <summary>
        /// Set the info in States
        /// </summary>
        private void SetBackUpOption(bool enable)
        {
            ((ConversionState)_wizard.State).BackupChosen = enable;
        }

        #endregion

        #region Auto Generated Code



        #endregion
    }
}
