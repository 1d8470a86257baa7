/*
 * The contract the wizard control drives. It supplies the title, the ordered pages and the shared
 * state, and reacts to Finish, About and forwarded command bindings. It raises two events the
 * control uses to lock navigation when an operation starts and restore it when an operation fails.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Teltarex.VsIde.AvrStudio.AsfWizardElements
{
    public interface IAsfWizard
    {
        string Title { get; }
        IList<IAsfWizardPage> Pages { get; }
        void Initialize(IAsfWizardState state);
        IAsfWizardState State { get; set; }
        IHostForm HostForm { get;}
        void FinishWizard();
        void FinishClicked();
        string Versiontext(); 
        void DisplayExecutionProgressDialog();
        void ExecutionCompleted();
        
        void RefreshPage();

        event EventHandler<EventArgs> OnPerformOperationExecution;
        event EventHandler<EventArgs> OnHandleErrorWhenExecutingActions;
        void DisplayAbout();
        bool IsAboutRequired { get; }
        IAsfWizardAutomation WizardAutomation { get; }
        void OnExecAutomationTests();
        void CommandBindingExecuted(object sender, ExecutedRoutedEventArgs e);
    }
}
