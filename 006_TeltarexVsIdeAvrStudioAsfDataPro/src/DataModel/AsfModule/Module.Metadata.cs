/*
 * Exposes a module's metadata: help and quick-start links, module type, visibility, licensing and
 * configuration flags, mostly read from the dynamic scripting object PyObject. The link and type
 * properties cache their result in a field on first read. Because the cache test is null-or-empty,
 * a read that found nothing is tried again on the next access. IsHidden builds on ModuleType, and
 * the licensing flags build on LicenseFiles. AsfDistribution is looked up through the distribution
 * manager from the Extension's Uuid and Version.
 */
using System;
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
using Asf.Service.Interface;
using Microsoft.Scripting;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule
{
    public partial class Module : IAsfModule
    {
        /// <summary>
        /// Tries the help URL for the documentation architecture of the MCU named by DeviceName
        /// first. If any part of that chain throws, it falls back to the parameterless script call.
        /// </summary>
        public string HelpUrl
        {
            get
            {
                if (string.IsNullOrEmpty(_helpUrl))
                {
                    try
                    {
                        _helpUrl = PyObject.get_help_url(PyObject.extension.get_mcu(DeviceName).get_doc_arch());
                    }
                    catch
                    {
                        // All else has failed....
                        // use the scripting value
                        try
                        {
                            // If this also throws, the field stays empty, and the lookup is
                            // repeated on the next read.
                            _helpUrl = PyObject.get_help_url();
                        }
                        catch (Exception)
                        {
                            // Because not all drivers have this field, do nothing
                        }
                    }
                }

                return _helpUrl;
            }
        }
        /// <summary>
        /// Unlike HelpUrl there is no fallback here, so a failed script call leaves the cached
        /// value unchanged.
        /// </summary>
        public string GettingStartedUrl
        {
            get
            {
                if (string.IsNullOrEmpty(_gettingStartedUrl))
                {
                    try
                    {
                        _gettingStartedUrl = PyObject.get_quick_start_url(PyObject.extension.get_mcu(DeviceName).get_doc_arch());
                    }
                    catch (Exception)
                    {
                        // Because not all drivers have this field, do nothing                                
                    }
                }

                return _gettingStartedUrl;
            }
        }


        public string ModuleType
        {
            get
            {
                // With ModuleElementType.None nothing is computed, so the field keeps whatever
                // value it already had.
                if (string.IsNullOrEmpty(_moduleType))
                {
                    // Do not calculate the module type if it is not present.
                    if (ModuleElementType != ModuleElementType.None)
                    {

                        var elements = PyObject.get_sub_elements("module");
                        // Get the module type from the module element
                        foreach (var driversElement in elements)
                        {
                            // Only the first "module" sub-element's type attribute is used; with
                            // no such elements the field stays unset.
                            _moduleType = driversElement.attrib.get_attribute("type").Value;
                            break; // Only the first module element is read
                        }
                    }
                }
                return _moduleType;
            }
        }

        public bool IsHidden
        {
            get
            {
                // Lower-casing makes the match case-insensitive, so a type of "Meta" or
                // "BUILD-SPECIFIC" also hides the module.
                return this.ModuleType.ToLower() == "meta" || this.ModuleType.ToLower() == "build-specific";
            }
        }

        public dynamic PyObject { get; private set; }

        public object ExtensionObject
        {
            get
            {
                return PyObject.extension;
            }
        }

        public Extension Extension { get; private set; }

        public virtual AsfDistribution AsfDistribution
        {
            get
            {
                // Not cached, so every read asks the distribution manager again.
                return AsfDistributionManager.Instance.GetDistribution(Extension.Uuid, Extension.Version);
            }
        }
        
        public string ConfigKey
        {
            // Only SelectByConfig modules have a key, taken from the script object's name; all
            // others get an empty string.
            get { return ModuleElementType == Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule.ModuleElementType.SelectByConfig ? PyObject.name : string.Empty; }
        }
        
        public List<string> OldFormatIds
        {
            get
            {
                if (_oldFormatIds == null)
                {
                    // Created on first access, so callers can add ids without a null check and
                    // always receive the same list.
                    _oldFormatIds = new List<string>();
                }
                return _oldFormatIds;
            }
        }

        public string LicenseType
        {
            // Any license file marks the module as "ASF"; an empty list means "ThirdParty", and
            // EnableLicenseHyperlink uses the same test.
            get { return this.LicenseFiles.Count > 0 ? "ASF" : "ThirdParty"; }
        }

        public bool EnableLicenseHyperlink
        {
            get { return this.LicenseFiles.Count > 0; }
        }

        public bool HasOptions
        {
            get
            {
                // Tracks ConfigKey: only modules selected by configuration report options.
                if (this.ModuleElementType == ModuleElementType.SelectByConfig)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
