using System;
using System.IO;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Microsoft.VisualStudio.Project;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors
{
    public class AddAsfHeaderActionExecutor:ModuleActionExecutor
    {
        private AddAsfHeaderActionInfo _addAsfHeaderActionInfo = null;
        public AddAsfHeaderActionExecutor(AddAsfHeaderActionInfo addAsfHeaderActionInfo)
        {
            _addAsfHeaderActionInfo = addAsfHeaderActionInfo;
        }


        public override void Execute(object projectObject)
        {
            try
            {
                var project = (EnvDTE.Project)projectObject;
                bool isFolderInSolution;
                var asfItem = ProjectUtilities.GetProjectItem(ProjectUtilities.GetRootAsfFolder(), project.ProjectItems, EnvDTE.Constants.vsProjectItemKindPhysicalFolder, out isFolderInSolution);

                bool isFileInSolution = false;
                if (isFolderInSolution)
                {
                    var asfHeaderFile = ProjectUtilities.GetProjectItem("asf.h", asfItem.ProjectItems, EnvDTE.Constants.vsProjectItemKindPhysicalFile, out isFileInSolution);
                    // Existing asf.h: the editor copy is closed first, saving it, so the fresh
                    // content written to disk is not overwritten by the open document.
                    if (isFileInSolution && asfHeaderFile != null)//asf.h will be present when the project is loaded from an already saved solution
                    {
                        ApiHeaderActionHelper.CloseAsfHeaderFileDocumentIfOpen(project);
                        File.WriteAllText(Path.Combine(Path.Combine(project.Properties.Item("FullPath").Value.ToString(), ApiHeaderActionHelper.ParentFolderForAsfIncludeFile), Resources.AsfHeaderName), _addAsfHeaderActionInfo.AsfHeaderContent);
                    }
                    else if (isFolderInSolution && asfItem != null)//asf.h will not be present when the project is loaded when creating a new solution
                    {
                        // New project: the header is staged in the temp folder and copied into the
                        // asf folder, so the project item points at a project-local copy.
                        string asfHeaderpath = Path.GetTempPath() + "\\asf.h";
                        File.WriteAllText(asfHeaderpath, _addAsfHeaderActionInfo.AsfHeaderContent);
                        asfHeaderFile = asfItem.ProjectItems.AddFromFileCopy(asfHeaderpath);
                    }

                    if (asfHeaderFile != null)
                    {
                        //in case of ready-to-use, custom dist, the config file may not contain asf.h and hence asf.h may not have the include compile property set. So we need to set it here.
                        for (int count = 1; count <= asfHeaderFile.Properties.Count; count++)
                        {
                            if (asfHeaderFile.Properties.Item(count).Name == "BuildAction")
                            {
                                asfHeaderFile.Properties.Item(count).Value = BuildAction.Compile;//to make asf.h included in compilation
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the inner exception is kept, so the original stack trace of ex is lost.
                throw new Exception("Error occured on adding ASF header" + ex.Message, ex.InnerException);
            }
        }
    }
}
