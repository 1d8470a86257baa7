/*
 * Shows a module's info next to a brief and a detailed summary of the actions that selecting it
 * would take. Call Initialize with the presenter before any selection is made: it gives the
 * presenter to the composer and the info control, and binds each summary view model to its
 * control. SelectedModuleChanged skips a repeated selection. Otherwise it passes the module to the
 * info control and rebuilds both summary lists through the one composer, first without detail and
 * then with it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Markup;
using Asf.Service.Interface;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.Automation;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui.ViewModel;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui
{
	/// <summary>
	/// Interaction logic for InfoAndSummaryTabControl.xaml
	/// </summary>
	[ExcludeFromCoverage]
	public partial class InfoAndSummaryTabControl : UserControl
	{
		/// <summary>
		/// Both summary view models are filled by the same composer; they differ only in the detail
		/// flag passed when loading.
		/// </summary>
		private ModuleSelectionSummaryViewModel _briefSummaryViewModel;
		private ModuleSelectionSummaryViewModel _detailedSummaryViewModel;
		private ModuleSelectionSummaryActionComposer _moduleSelectionSummaryActionComposer;


		/// <summary>
		/// Initalize the required view models and UI controls.
		/// </summary>
		public InfoAndSummaryTabControl()
		{
			this.InitializeComponent();
			_moduleSelectionSummaryActionComposer = new ModuleSelectionSummaryActionComposer();
			_briefSummaryViewModel = new ModuleSelectionSummaryViewModel();
			_detailedSummaryViewModel = new ModuleSelectionSummaryViewModel();
		}

		/// <summary>
		/// The last module and action type loaded, kept so that a repeated selection does no
		/// reloading.
		/// </summary>
		private ModuleInfo SelectedModule { get; set; }
		private ModuleSelectionActionType ActionType { get; set; }


		/// <summary>
		/// Initalize child controls with the required module selection presenter
		/// </summary>
		/// <param name="presenter"></param>
		public void Initialize(IModuleSelectionWizardPresenter presenter)
		{
			// The composer must get the presenter here; until then its loads return empty
			// collections and both summaries stay blank.
			this.moduleInfoControl.Initialize(presenter);
			_moduleSelectionSummaryActionComposer.Initialize(presenter);
			_briefSummaryViewModel.Initialize(presenter.Project);
			_detailedSummaryViewModel.Initialize(presenter.Project);
			briefSummaryControl.DataContext = _briefSummaryViewModel;
			detailedSummaryControl.DataContext = _detailedSummaryViewModel;
		}

		/// <summary>
		/// Set the up selected module and the module action type
		/// </summary>
		/// <param name="info"></param>
		/// <param name="actionType"></param>
		public void SelectedModuleChanged(ModuleInfo info, ModuleSelectionActionType actionType)
		{
			// The check is skipped only when both the module and the action type match, so
			// switching only the action type for the same module still reloads.
			if (SelectedModule == info && ActionType == actionType)
			{
				return;
			}

			SelectedModule = info;
			ActionType = actionType;

			moduleInfoControl.LoadModuleInfo(info);
			// Each call builds a new collection that replaces the previous one; false gives the
			// brief list and true the detailed one.
			_briefSummaryViewModel.SummaryInfos = _moduleSelectionSummaryActionComposer.LoadSelectedModulesActions(info, actionType, false);
			_detailedSummaryViewModel.SummaryInfos = _moduleSelectionSummaryActionComposer.LoadSelectedModulesActions(info, actionType, true);
		}

		/// <summary>
		/// 'Module Info' tab command automation
		/// </summary>
		/// <returns></returns>
		public string[] GetModuleInfoContent()
		{
			// Outside an integration test context this returns null instead of the info control's
			// content.
			if (!AsfModuleExplorerAutomation.Instance.IsRunFromIntegrationTestContext)
			{
				return null;
			}

			return moduleInfoControl.GetModuleInfoContent();
		}

	}
}
