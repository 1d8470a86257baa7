/*
 * Reads a toolchain settings file and stores its text on the project as the "ToolchainSettings"
 * property. The file name without its extension is passed as the third argument.
 */
using Acme.DataModel.Model;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Services;
using EnvDTE;
using System;
using System.IO;
using System.Xml.Serialization;
using Acme.Actions.ActionInfo.Add;
namespace Acme.Actions.ActionExecutor.Add
{
    public class ImportToolchainSettingsActionExecutor:ComponentActionExecutor
    {
        private ImportToolchainSettingsActionInfo _actionInfo;
        public ImportToolchainSettingsActionExecutor(ImportToolchainSettingsActionInfo useNewlibActionInfo) 
        {
            _actionInfo = useNewlibActionInfo;
        }
        public override void Execute(Object projectObject)
        {
            try
            {
                // Any read failure, such as a missing file, is caught below and rethrown with the
                // base message.
                var setting = File.ReadAllText(_actionInfo.FilePath);
                // The automation object is cast to IProjectHandle with "as", so an object that
                // does not implement it gives null and fails in the catch.
                dynamic toolChainSettings = ((Project)projectObject).Object;
                (toolChainSettings as IProjectHandle).SetProperty("ToolchainSettings", setting, Path.GetFileNameWithoutExtension(_actionInfo.FilePath));
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to load toolchain settings." + ex.Message);
            }
        }
    }
}
