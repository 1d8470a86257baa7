/*
 * Gives the ASF Explorer commands readable names whose values are the PkgCmdIDList ids. A switch
 * can then cast an incoming command id to this enum. The member name, not the PkgCmdIDList
 * constant name, is what such code matches on.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator
{
    /// <summary>
    /// IDs of the commands in the ASF Explorer command set, equal to PkgCmdIDList's, so that the
    /// switches of AsfExplorerControl and AsfExplorerCommandManager see the same numbers.
    /// </summary>
    public enum AsfExplorerCommandId
    {
        /// <summary>
        /// Each value is copied from PkgCmdIDList at compile time, so changing an id there changes
        /// it here.
        /// </summary>
        OpenMessageWindow = (int)PkgCmdIDList.cmdidAsfExplorerToolWindow,
        OpenAsfModuleExplorerToolWindow = (int)PkgCmdIDList.cmdIdAsfModuleExplorerToolWindow,
        GenerateAsfModuleData = (int)PkgCmdIDList.cmdidRefreshCommand,
        UpgradeAsfModuleProject = (int)PkgCmdIDList.cmdidSortCommand,
        SyncAsfContentInProject = (int)PkgCmdIDList.cmdidASFWizardCommand,
        UseAppBuilderForProject = (int)PkgCmdIDList.cmdidGettingStartedCommand,
        SetMinVersionForAsf = (int)PkgCmdIDList.cmdidReferenceManualCommand,
        OpenAsfModuleExplorerToolWindowfromMainMenuAsfWizardApp = (int)PkgCmdIDList.cmdidEditWithAppBuilder,
        OpenAsfModuleExplorerToolWindowFromQbClick = (int)PkgCmdIDList.cmdInvokeAppBuilderFromItemNode,
        OpenAsfModuleExplorerToolWindowfromMainMenuAsfWizard = (int)PkgCmdIDList.cmdInvokeAppBuilderFromProjectNode,
        OpenAsfModuleExplorerToolWindowFromInitiateAsfWizard = (int)PkgCmdIDList.cmdInvokeAppBuilderFromToolBar,
        OpenAsfModuleExplorerToolWindowFromMzz = (int)PkgCmdIDList.cmdInvokeAsfExplorerFromToolBar,
        OpenAddBoardWindowfromMainMenuAsfWizard = (int)PkgCmdIDList.cmdAddBoard,
        ChangeMinVersionForAsf = (int)PkgCmdIDList.cmdAddBoardFromProject
    }
}
