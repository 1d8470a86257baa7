/*
 * Creates the project from the AVRGCC template through the new-project wizard. Execute stores the
 * model, then CreateProject sets the target device on the AvrGcc.AutomationConfiguration
 * automation object before it runs the creator delegate. That delegate launches the wizard and
 * saves the solution if it is dirty. The model must be an AsfExampleProjectContributor for Device
 * to be read.
 */
using System.IO;
using EnvDTE;
using EnvDTE80;
using Fdk.Common;
using Fdk.DataProvider.DataModel;
using Microsoft.VisualStudio.Shell.Interop;

namespace Fdk.ActionBase.ActionExecutors
{
    public class CreateGccProjectActionExecutor: IFdkProjectActionExecutor
    {
        private IFdkProject _fdkProjectModel;

        private AsfExampleProjectContributor _asfExampleProjectContributor => _fdkProjectModel as AsfExampleProjectContributor;

        private static DTE Dte => (DTE) Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(DTE));

        public void Execute(IFdkProject fdkProjectModel)
        {
            _fdkProjectModel = fdkProjectModel;
            CreateProject("AvrGcc.AutomationConfiguration",
                () => CreateProjectWithSolution("AVRGCC", "CandCPP"),
                _asfExampleProjectContributor.Device);
        }

        private static void CreateProject(string automationConfigName, System.Func<string> creator, string device)
        {
            // Dynamic binding resolves NewProjectDeviceName at run time, so a missing member
            // surfaces as a RuntimeBinderException rather than as a compile error.
            dynamic dteAutomationObj = ((_DTE)Dte).GetObject(automationConfigName);

            dteAutomationObj.NewProjectDeviceName = device;
            creator();
        }

        private string CreateProjectWithSolution(string projectTemplateFileName, string projectLanguageName)
        {
            string projectTemplatePath = ((Solution2) ((_DTE) Dte).Solution).GetProjectTemplate(
                projectTemplateFileName, projectLanguageName);
            // With IsProjectDirectoryCreated set, a ProjectPath of C:\Work and a ProjectName of
            // Demo give C:\Work\Demo; otherwise ProjectPath is used as is.
            string projectFullPath = _fdkProjectModel.IsProjectDirectoryCreated
                ? Path.Combine(_fdkProjectModel.ProjectPath, _fdkProjectModel.ProjectName)
                : _fdkProjectModel.ProjectPath;
            object[] contextParams = new object[]
            {
                "{0F90E1D0-4999-11D1-B6D1-00A0C90F2744}", _fdkProjectModel.ProjectName, projectFullPath, "", false,
                _fdkProjectModel.SolutionName, true
            };
            ((_DTE) Dte).LaunchWizard(projectTemplatePath, ref contextParams);
            if (Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(IVsSolution)) is IVsSolution
                solution)
            {
                solution.SaveSolutionElement((uint) __VSSLNSAVEOPTIONS.SLNSAVEOPT_SaveIfDirty, null, 0);
            }

            // CreateProject discards this string result.
            return "";
        }
    }
}
