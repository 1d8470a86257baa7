using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.PostProjectAction;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using EnvDTE;
using System;
using System.ComponentModel.Composition;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.EventListener
{
#if !TestRelease
    [Export(typeof(ATProjectListener))]
#endif
    public class StudioAtProjectListenerImp : ATProjectListener
    {
        public override void OnDeviceChanged(DeviceChangedEventArgs args)
        {
            try
            {
                string series;
                if (PostProjectActionManager.HasDeviceSeries(args.ProjectHandle as Project.Management.AvrProjectNode, out series))
                {
                    if (IsArmProject(args.ProjectHandle))
                    {
                        ExampleProjectItemsCleaner.RemoveComponents(args.ProjectHandle, args.NewDevice);
                    }
                }

                if (HasAsfContent(args.ProjectHandle)) ShowDialog();
            }
            catch (Exception exception)
            {
                ATServiceProvider.StatusService?.WriteOutputWindow(exception.Message, "General", StatusSeverity.Error);
            }
        }

        bool IsArmProject(IProjectHandle projectHandle)
        {
            return projectHandle.ToolchainName.Equals("com.Teltarex.ARMGCC.C");
        }

        void ShowDialog()
        {
            ATServiceProvider.DialogService?.ShowDialog(null,
                Resources.DeviceChangeNotSupportedWarningMessage, Resources.TeltarexSofwareFramework, DialogButtonSet.Ok);
        }

        private bool HasAsfContent(IProjectHandle handle)
        {
            return ((handle as Project.Management.AvrProjectNode).GetAutomationObject() as EnvDTE.Project).HasAsfContent();
        }
    }
}
