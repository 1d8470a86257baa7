/*
 * A WPF window that hosts one AsfWizardControl for the wizard in Wizard. The caller sets Wizard
 * and IsRunFromAutomation, then calls Initialize, which initializes the control and adds it to
 * WizardPanel. On Loaded the window asks the control to run the wizard's automation tests.
 * CloseForm ends the dialog with a finished flag.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.VisualStudio.PlatformUI;

namespace Teltarex.VsIde.AvrStudio.AsfWizardElements
{
    /// <summary>
    /// Interaction logic for AsfWizardHostForm.xaml
    /// </summary>
    public partial class AsfWizardHostForm : IAsfWizardHostForm
    {
        public IAsfWizard Wizard { get; set; }
        private readonly AsfWizardControl _wizardSelectionControl = new AsfWizardControl();

        public AsfWizardHostForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes through to the control, which reads it during Initialize, so it must be set
        /// before calling Initialize.
        /// </summary>
        public bool IsRunFromAutomation
        {
            get
            {
                return ((_wizardSelectionControl != null) && _wizardSelectionControl.IsRunFromAutomation);
            }
            set
            {
                if(_wizardSelectionControl != null)
                    _wizardSelectionControl.IsRunFromAutomation = value;
            }
        }
        public void Initialize()
        {
            try
            {
            // When Wizard is null, nothing is added and the panel stays empty.
            if (Wizard != null)
            {
                _wizardSelectionControl.Initialize(this, Wizard);
                WizardPanel.Children.Add(_wizardSelectionControl);
            }
            }
            catch (Exception ex)
            {

                // Reports the failure with status code 14000 and the exception message, then
                // rethrows to the caller.
                var statusReportService = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(Teltarex.Studio.Services.SStatusReportService)) as Teltarex.Studio.Services.IStatusReportService;

                if (statusReportService != null)
                {
                    statusReportService.ReportStatus(new Teltarex.Studio.Services.Status(14000, Teltarex.Studio.Services.StatusSeverity.Error, ex.Message));
                }
                throw;
            }
        }


        public Window Window { get { return this; } }

        public void CloseForm(bool isFinished)
        {
            // Setting DialogResult is valid only on a window shown with ShowDialog; otherwise WPF
            // throws InvalidOperationException.
            DialogResult = isFinished;
            Close();
        }

        private void CommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            _wizardSelectionControl.CommandBindingExecuted(sender,e);
        }

        private void AsfWizardHostForm_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on every Loaded event, regardless of IsRunFromAutomation.
            _wizardSelectionControl.OnExecAutomationTests();
        }
    }
}
