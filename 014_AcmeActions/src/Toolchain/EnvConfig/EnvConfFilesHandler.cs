/*
 * Brings a CMSIS pack's TeltarexStart.env_conf files in line with the project, on import or on
 * reconfiguration. The constructor's isReconfigure flag decides which public method does any work.
 * On import, default toolchain settings are persisted and the new pack's file is flattened. On
 * reconfigure, the files from both packs are flattened and given configuration elements if needed.
 * The new file is then copied to a Studio file, and the Studio and env_conf updaters run in turn.
 * Both public methods catch every exception and log it, so callers never see a failure.
 */
using System;
using System.IO;
using System.Linq;
using Acme.Actions.Toolchain.DefaultToolchainValueGenerator;
using Acme.DataModel.Model;
using Acme.Utils;
using StatusLogger = Acme.Utils.StatusLogger;

namespace Acme.Actions.Toolchain.EnvConfig
{
    public class EnvConfFilesHandler
    {
        /// <summary>
        /// This is set only on the reconfigure path and is reused after GenerateStudioEnvConf for
        /// the secure linker update.
        /// </summary>
        private StartEnvConfUpdater _startEnvConfigUpdater;
        private CmsisPackInfo _newCmsisPackInfo;
        private CmsisPackInfo _olcmsisPackInfo;
        private IAcmeProject _project;
        private bool _isReconfigure;
        public EnvConfFilesHandler(IAcmeProject project, CmsisPackInfo newCmsisPackInfo, CmsisPackInfo oldCmsisPackInfo, bool isReconfigure)
        {
            _project = project;
            _newCmsisPackInfo = newCmsisPackInfo;
            _olcmsisPackInfo = oldCmsisPackInfo;
            _isReconfigure = isReconfigure;
        }

        public void UpdateEnvConfDuringImport()
        {
            try
            {
                // A handler built for reconfiguration skips import work entirely.
                if (!_isReconfigure && _project != null)
                {
                    var valueCreator = new ToolchainSettingsCreator(_project);
                    var persistor = new ToolchainSettingsPersistor(ToolchainUtilities.GetDefaultToolchainSettingsFilePath(_project), valueCreator);
                    persistor.PersistSettings();
                    // When the new pack has no unzipped path, settings are still persisted but no
                    // env_conf is flattened.
                    if (!string.IsNullOrEmpty(_newCmsisPackInfo.CmsisPackUnZippedFilePath))
                    {
                        var envConfFilePath = AcmeActionBuilder.GetFiles(_newCmsisPackInfo, "TeltarexStart.env_conf");
                        if (envConfFilePath != null && envConfFilePath.Any() && _project != null)
                        {
                            // Only the first matching file is used. There is no old file on
                            // import, so that argument is null.
                            var updater = new StartEnvConfUpdater(_project, envConfFilePath[0].FullName, null, null);
                            updater.FlattenFile();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                StatusLogger.Logger.LogMessage(StatusLogger.MessageCategory.Error, "Couldn't Update EnvConfig while Import " + ex.Message);
            }
        }

        public void UpdateEnvConfFilesDuringReconfigure()
        {
            try
            {
                // Both packs must have an unzipped path, or nothing at all is updated.
                if (_isReconfigure && _project != null && !string.IsNullOrEmpty(_newCmsisPackInfo.CmsisPackUnZippedFilePath) && !string.IsNullOrEmpty(_olcmsisPackInfo.CmsisPackUnZippedFilePath))
                {
                    var oldEnvConfFilePaths = AcmeActionBuilder.GetFiles(_olcmsisPackInfo, "TeltarexStart.env_conf");
                    var newEnvConfFilePaths = AcmeActionBuilder.GetFiles(_newCmsisPackInfo, "TeltarexStart.env_conf");
                    if (newEnvConfFilePaths != null && newEnvConfFilePaths.Any() && oldEnvConfFilePaths != null && oldEnvConfFilePaths.Any() && _project != null)
                    {
                        _startEnvConfigUpdater = new StartEnvConfUpdater(_project, newEnvConfFilePaths[0].FullName, oldEnvConfFilePaths[0].FullName, null);
                        _startEnvConfigUpdater.FlattenFile();
                        GenerateStudioEnvConf(newEnvConfFilePaths[0].FullName, oldEnvConfFilePaths[0].FullName);
                        // The secure linker script is applied only when the device is TrustZone
                        // and the project is secured.
                        if (_newCmsisPackInfo.IsTrustZoneDevice && _newCmsisPackInfo.IsSecuredProject)
                        {
                            var linkerFilePath = AcmeActionBuilder.GetSecureLinkerscriptNameAndPath(_newCmsisPackInfo);
                            _startEnvConfigUpdater.UpdateMiscellaneousSetting(linkerFilePath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                StatusLogger.Logger.LogMessage(StatusLogger.MessageCategory.Error, "Couldn't Update EnvConfig while Reconfigure " + ex.Message);
            }
        }

        private void GenerateStudioEnvConf(string newEnvConfPath, string oldEnvConfPath)
        {
            var newEnvConfDocument = ToolchainUtilities.LoadDocument(newEnvConfPath);
            var oldEnvConfDocument = ToolchainUtilities.LoadDocument(oldEnvConfPath);
            var newEnvConfConfigurationNodes = newEnvConfDocument.SelectNodes("/environment/configurations/configuration");
            var oldEnvConfConfigurationNodes = oldEnvConfDocument.SelectNodes("/environment/configurations/configuration");
            AddConfigurationNode addConfigurationNode = null;

            // When neither file has configuration elements, no Studio copy is made and no updaters
            // run.
            if (newEnvConfConfigurationNodes.Count != 0 || oldEnvConfConfigurationNodes.Count != 0)
            {
                var updater = new StartEnvConfUpdater(_project, newEnvConfPath, oldEnvConfPath, null);
                // When exactly one side is empty, that file receives entries. For example, if the
                // new file has 0 configurations and the old one has 2, the new path is chosen.
                // AddConfiguration is then passed as the callback for each project configuration.
                if (newEnvConfConfigurationNodes.Count == 0 || oldEnvConfConfigurationNodes.Count == 0)
                {
                    addConfigurationNode = new AddConfigurationNode((newEnvConfConfigurationNodes.Count == 0) ? newEnvConfPath : oldEnvConfPath);
                    ((dynamic)_project.Project.Object).ConfigurationManager.ModifyAllConfigurations(new Action<object>(addConfigurationNode.AddConfiguration));
                }

                // The Studio file sits in the new pack's unzipped folder. Overwrite is true, so a
                // later reconfigure replaces the earlier copy.
                var studioEnvConf = Path.Combine(Path.GetFullPath(new DirectoryInfo(_newCmsisPackInfo.CmsisPackUnZippedFilePath).ToString()), "TeltarexStart_Studio.env_conf");
                File.Copy(newEnvConfPath, studioEnvConf, true);
                UpdateEnvConfFiles(studioEnvConf, newEnvConfPath, oldEnvConfPath);
            }
        }

        /// <summary>
        /// The Studio file is updated first, and then the env_conf files. Both updaters get the
        /// Studio, new and old paths.
        /// </summary>
        private void UpdateEnvConfFiles(string studioFilePath, string newEnvConfPath, string oldEnvConfPath)
        {
            var studioEnvConfigUpdater = new StudioEnvConfigUpdater(_project, studioFilePath, newEnvConfPath, oldEnvConfPath);
            studioEnvConfigUpdater.UpdateStudioEnvConf();
            var envConfFileUpdater = new EnvConfFilesUpdater(_project, studioFilePath, newEnvConfPath, oldEnvConfPath);
            envConfFileUpdater.UpdateEnvConfFiles();
        }
    }
}
