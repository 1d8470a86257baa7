/*
 * Drives the wizard page that opens an archive. Refresh unzips the archive into a temp folder,
 * builds the pack info from its description, and validates the startup components. It reports the
 * outcome through HasErrors. The host registers the unzipped folder through RegisterPackCallback
 * while the pack info is built, and removes it through UnRegisterPackCallback afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Acme.DataModel.Model;
using Acme.PackManager;
using Acme.PackManager.Exceptions;
using Acme.Utils;
using Teltarex.Acme.StartupComponentHandler;
using Teltarex.Acme.Utils.ViewModelUtils;
using Teltarex.Studio.Services;

namespace Teltarex.Acme.Wizard.Pages.ViewModel
{
    /// <summary>
    /// Opens the selected .atzip: unzips it, reads its pack description into the pack information,
    /// checks the device and the startup components it needs, and reports errors to the wizard.
    /// </summary>
    public class CmsisImporterPageViewModel : ViewModelBase
    {
        /// <summary>
        /// hasMissingComponents is true only when a needed component is installed in no version,
        /// which lets the wizard treat that case apart from other errors.
        /// </summary>
        public delegate void HasErrorsHandler(bool hasError, string errorMessage, bool hasMissingComponents);

        private readonly CmsisPackInfo _newCmsisPackInfo;
        private readonly ProjectInfoViewModel _projectInfoViewModel;
        private readonly bool _isReconfigure;
        private NonSecureCmsisFilePathViewModel _nonSecureCmsisFilePathViewModel;

        public CmsisImporterPageViewModel(CmsisPackInfo newCmsisPackInfo, CmsisPackInfo oldCmsisPackInfo, ProjectInfoViewModel projectInfoViewModel, bool isReconfigure)
        {
            _newCmsisPackInfo = newCmsisPackInfo;
            _projectInfoViewModel = projectInfoViewModel;
            _isReconfigure = isReconfigure;
        }

        public event HasErrorsHandler HasErrors;

        public event Action<string> RegisterPackCallback;

        public event Action<string> UnRegisterPackCallback;

        /// <summary>The folder the .atzip is unzipped into.</summary>
        public string ParentUnzipLocation { get; private set; }

        public bool IsCompatibleAtzipVersion { get; private set; } = true;

        public List<StartupComponentActionInfo> StartUpComponentActionInfos { get; private set; }

        public CmsisPackInfo CmsisPackInfoViewModel => _newCmsisPackInfo;

        /// <summary>The non-secure files chosen in the project dialog; none when the dialog was not shown (re-configure).</summary>
        public NonSecureCmsisFilePathViewModel nonSecureProjectPathinfoViewModel =>
            _projectInfoViewModel?.nonSecureProjectPathinfoViewModel
            ?? (_nonSecureCmsisFilePathViewModel ?? (_nonSecureCmsisFilePathViewModel = new NonSecureCmsisFilePathViewModel(() => _projectInfoViewModel?.ProjectDirectory)));

        public void Refresh()
        {
            try
            {
                // For example, C:\...\Temp\<product name without spaces>\Board, for a selected
                // file Board.atzip.
                ParentUnzipLocation = Path.Combine(Path.GetTempPath(), Global.ProductName.RemoveWhiteSpaces(), Path.GetFileNameWithoutExtension(_newCmsisPackInfo.CmisPackZipFilePath));
                // Clearing the folder first keeps files from an earlier import of the same name
                // from mixing in, since the search below takes the first .gpdsc it finds.
                Utilities.DeleteDirectory(ParentUnzipLocation);
                Utilities.Decompress(_newCmsisPackInfo.CmisPackZipFilePath, ParentUnzipLocation, true);
                var gpdsc = Directory.GetFiles(ParentUnzipLocation, "*.gpdsc", SearchOption.AllDirectories).FirstOrDefault();
                if (gpdsc == null)
                {
                    FireHasErrors(true, "The selected file holds no pack description (.gpdsc).", false);
                    return;
                }
                _newCmsisPackInfo.CmsisPackUnZippedFilePath = Path.GetDirectoryName(gpdsc);

                var packInfo = _newCmsisPackInfo;
                RegisterPackCallback?.Invoke(packInfo.CmsisPackUnZippedFilePath);
                try
                {
                    // packInfo is passed by ref, so the lines after this read whatever Construct
                    // leaves in it.
                    new CmsisPackInfoConstructor().Construct(Global.TeltarexStartGeneratorId, new Dictionary<string, string>(), ref packInfo);
                    StartUpComponentActionInfos = new StartupComponentValidator(packInfo.DeviceName, Global.TeltarexStartGeneratorId).ValidateStartupComponentsVersion();
                }
                finally
                {
                    // The finally block removes the registration even when building or validating
                    // throws.
                    UnRegisterPackCallback?.Invoke(packInfo.CmsisPackUnZippedFilePath);
                }

                // The device check runs only when re-configuring a project that already has a
                // device name.
                if (_isReconfigure && _projectInfoViewModel != null && !string.IsNullOrEmpty(_projectInfoViewModel.DeviceName)
                    && !IsDeviceKnown(packInfo.DeviceName))
                {
                    FireHasErrors(true, string.Format(Resources.DeviceInValidErrorMessaage, packInfo.DeviceName, _projectInfoViewModel.DeviceName), false);
                    return;
                }
                FireHasErrors(false, string.Empty, false);
            }
            catch (AtzipVersionNotInstalledException ex)
            {
                FireHasErrors(true, ex.Message, true);
            }
            catch (Exception ex)
            {
                FireHasErrors(true, ex.Message, false);
            }
        }

        /// <summary>A device the IDE knows; any device when the IDE offers no device list.</summary>
        private static bool IsDeviceKnown(string deviceName)
        {
            // With no device service, every name passes. Otherwise the name is known when the
            // device lookup yields a Dname.
            return ATServiceProvider.DeviceService == null || new DeviceDetails(deviceName).Dname != null;
        }

        private void FireHasErrors(bool hasError, string errorMessage, bool hasMissingComponents)
        {
            HasErrors?.Invoke(hasError, errorMessage, hasMissingComponents);
        }
    }
}
