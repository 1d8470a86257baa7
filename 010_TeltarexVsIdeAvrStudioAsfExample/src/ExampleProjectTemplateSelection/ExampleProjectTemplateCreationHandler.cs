/*
 * Shows the example-project selection dialog modally over the IDE main window and, when the user
 * confirms a usable choice, generates the project in the background. The selected creation
 * parameters, template id and the ids of any referenced example projects go to
 * ProjectTemplateExecutorFactory, and the executor it returns runs on a task. A progress dialog
 * stays up while the task runs. A continuation on the calling thread's synchronization context
 * hides the dialog and shows any failure in a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration.ProjectTemplateExecutor;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.View;
using Teltarex.VsIde.AvrStudio.AsfWizardElements;
using Teltarex.VsIde.AvrStudio.Utils.Windows;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection
{
    public static class ExampleProjectTemplateCreationHandler
	{
		public static void CreateProjectTemplate()
		{
		    var exampleProjectView = new ExampleProjectSelectionView();
		    exampleProjectView.SetDteMainWindowAsOwner();
		    bool? exampleProjectViewClosed;
		    try
		    {
                // If showing the dialog throws, the view is closed when it is still visible, any
                // error from Close is ignored, and `throw;` rethrows the original exception with
                // its stack trace.
                exampleProjectViewClosed = exampleProjectView.ShowModal();
		    }
		    catch (Exception)
		    {
		        if (exampleProjectView.IsVisible)
		        {
		            try
		            {
		                exampleProjectView.Close();
		            }
                    catch (Exception)
		            {
		            }
		        }

		        throw;
		    }


		    // Only a true dialog result goes on; null or false (the dialog was cancelled or
		    // closed) returns without creating anything.
		    if (exampleProjectViewClosed.HasValue && exampleProjectViewClosed.Value)
			{
			    var exampleProjectCreationParams = exampleProjectView.ExampleProjectSelectionViewModel.CurrExampleProjectCreationParams;
				var exampleProjectTemplate = exampleProjectView.ExampleProjectSelectionViewModel.CurrentExampleProjectInfo.ExampleProjectTemplateConfigurationInfo;

				// Nothing is created when either value is null or when the template metadata
				// reports the chosen device name as empty.
				if (exampleProjectCreationParams != null && exampleProjectTemplate != null && !exampleProjectTemplate.TemplateMetadata.IsProjectDeviceNameEmpty(exampleProjectCreationParams.DeviceName))
				{
                    // The lock covers only the statements inside this block on this thread;
                    // Execute runs later on a pool thread outside it.
                    lock (AsfDistribution.SyncRoot)
                    {
                        string errorMessage;
                        var projectReferencesIds = GetSelectedProjectReferenceId(exampleProjectView.ExampleProjectSelectionViewModel.CurrentExampleProjectInfo);
                        var exampleProjectExecutor = ProjectTemplateExecutorFactory.GetProjectTemplateExecutor(exampleProjectCreationParams, exampleProjectTemplate.Id, projectReferencesIds);
                        var wizardProgress = new AsfWizardProgress("Creating Example Project...Please Wait...");

                        // The continuation is scheduled on the context captured here, so it runs
                        // on the UI thread that started the task. It hides the progress dialog in
                        // every case and shows the innermost exception's message only when the
                        // task faulted.
                        Task.Factory.StartNew(() => exampleProjectExecutor.Execute(out errorMessage)).ContinueWith(
                                retstate =>
                                {
                                    wizardProgress.ShowOrHideProgressDialog(false);
                                    if (retstate.IsFaulted)
                                    {
                                        System.Windows.MessageBox.Show(retstate.Exception.GetBaseException().Message, "Example Project", MessageBoxButton.OK, MessageBoxImage.Error);
                                    }
                                }, TaskScheduler.FromCurrentSynchronizationContext());
                        
                    
                        // The dialog is shown after the task has started; the continuation hides
                        // it again.
                        wizardProgress.ShowOrHideProgressDialog(true);
                    }
				}
			}
		}

		/// <summary>
		/// Returns null rather than an empty sequence when there are no references; otherwise it
		/// returns one template id per reference, in ProjectRefs order, so two references give a
		/// two-item list.
		/// </summary>
		private static IEnumerable<string> GetSelectedProjectReferenceId(ExampleProjectInfo exampleProjectInfo)
		{
			if (exampleProjectInfo.ProjectRefs.Count <= 0)
			{
				return null;
			}
			return exampleProjectInfo.ProjectRefs.Select(projectReference => projectReference.ExampleProjectTemplateConfigurationInfo.Id).ToList();
		}
	}
}
