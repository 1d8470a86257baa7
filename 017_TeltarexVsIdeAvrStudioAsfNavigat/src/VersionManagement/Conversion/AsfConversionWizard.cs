using System;
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.AsfWizardElements;
using Teltarex.VsIde.AvrStudio.Utils;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.VSHelp;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement.Conversion
{
    /// <summary>
    /// Wizard to convert ASF components from one version to another
    /// </summary>
    public class AsfConversionWizard : IAsfWizard
    {
        /// <summary>
        /// State
        /// </summary>
        private IAsfWizardState _state = new ConversionState();
        /// <summary>
        /// Kept as the host form so FinishClicked can close it; HostForm exposes the same object
        /// through its IHostForm type.
        /// </summary>
        private IAsfWizardHostForm _hostForm;

        /// <summary>
        /// Occurs while perform operation execution
        /// </summary>
        public event EventHandler<EventArgs> OnPerformOperationExecution = delegate { };

        /// <summary>
        /// Occurs while executing actions if any error happens
        /// </summary>
        public event EventHandler<EventArgs> OnHandleErrorWhenExecutingActions = delegate { };

        /// <summary>
        /// A null host form is not rejected here and only fails when FinishClicked runs.
        /// </summary>
        public AsfConversionWizard(IAsfWizardHostForm hostForm)
        {
            this._hostForm = hostForm;
        }

        /// <summary>
        /// Title
        /// </summary>
        public string Title
        {
            get { return "Teltarex Software Framework Upgrade Wizard"; }
        }

        /// <summary>
        /// Every read builds a new list with new page controls, so callers should read this once
        /// per wizard run; the summary control is not among the pages.
        /// </summary>
        public IList<IAsfWizardPage> Pages
        {
            get
            {
                List<IAsfWizardPage> listOfWizardPages = new List<IAsfWizardPage>();

                // The index passed to each page matches its position in the list, so inserting a
                // page means renumbering the ones after it.
                AsfConversionWelcomeControl welcomeControl = new AsfConversionWelcomeControl(this, 0);
                AsfConversionBackupControl backupControl = new AsfConversionBackupControl(this, 1);

                listOfWizardPages.Add(welcomeControl);
                listOfWizardPages.Add(backupControl);

                return listOfWizardPages;
            }
        }

        /// <summary>
        /// if the user finishes this wizard
        /// </summary>
        public void OnWizardFinished()
        {
        }

        /// <summary>
        /// Called when the user attempts to cancel the wizard
        /// </summary>
        /// <returns>True if cancelling the wizard is allowed</returns>
        public bool TryCancelWizard()
        {
            // Throws on any call, so hosts must not rely on this to approve a cancel.
            throw new NotImplementedException();
        }

        public void CommandBindingExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // The cast throws if the help service is missing, and a null result makes the next
            // line throw.
            Microsoft.VisualStudio.VSHelp.Help help = (Microsoft.VisualStudio.VSHelp.Help)Package.GetGlobalService(typeof(SVsHelp));
            help.DisplayTopicFromF1Keyword("Teltarex.VsIde.AvrStudio.Project.ASF_Conversion_Wizard");
        }

        /// <summary>
        /// The passed state is ignored; the wizard keeps its own ConversionState unless the State
        /// setter replaces it.
        /// </summary>
        public void Initialize(IAsfWizardState State)
        {
        }


        /// <summary>
        /// Gets or sets wizard state
        /// </summary>
        public IAsfWizardState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }

        /// <summary>
        /// Gets the host form
        /// </summary>
        public IHostForm HostForm
        {
            get
            {
                return _hostForm;
            }

        }

        public void FinishWizard()
        {
        }
       
        public void FinishClicked()
        {           
            // Passing true closes the host form as a completed run rather than a cancel.
            _hostForm.CloseForm(true);
        }

        #region IAsfWizard Members

        public void DisplayExecutionProgressDialog()
        {

        }

        public void ExecutionCompleted()
        {

        }

        /// <summary>
        /// Refresh the page when finsh is selected
        /// </summary>
        public void RefreshPage()
        {

        }

        /// <summary>
        /// Display about
        /// </summary>
        public void DisplayAbout()
        {
            throw new NotImplementedException("No About box for ASF Conversion Wizard");
        }

        public string Versiontext()
        {
            throw new NotImplementedException("No Versiontext for ASF Conversion Wizard");
        }

        public bool IsAboutRequired
        {
            get { return false; }
        }

        public IAsfWizardAutomation WizardAutomation
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public void OnExecAutomationTests()
        {
        }

        #endregion
    }
}
