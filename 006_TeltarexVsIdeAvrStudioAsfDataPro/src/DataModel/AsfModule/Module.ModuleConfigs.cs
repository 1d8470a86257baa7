/*
 * Builds the module's list of configuration headers on first access from build data queried
 * through PyObject.get_build, and caches it. Each header name either is joined to a configuration
 * directory or, with no directory, is matched against the build headers and moved over from them.
 */
using Asf.Service.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule
{
	public partial class Module : IAsfModule
	{
		/// <summary>
		///     This list will be initialized from python script
		/// </summary>
		public virtual List<string> ModuleConfigs
		{
			get
			{
				// The list is built once; later reads return the cached instance, even if empty.
				if (_moduleConfigs == null)
				{
					_moduleConfigs = new List<string>();
					var configFilePath = string.Empty;
					dynamic configHeaders = PyObject.get_build(_scope.BuildModuleConfigPath, Toolchain, false);
					// Only the first key counts as the configuration directory; an empty first key
					// leaves the directory empty.
					foreach (var key in configHeaders)
					{
						if (string.IsNullOrEmpty(key))
						{
							break;
						}
						configFilePath = key;
						break;
					}

					configHeaders = PyObject.get_build(_scope.BuildModuleConfigRequiredHeaderFile, Toolchain, false);
					foreach (var key in configHeaders)
					{
						if (string.IsNullOrEmpty(key))
						{
							continue;
						}

						if (string.IsNullOrEmpty(configFilePath))
						{
							// Iterates a ToArray copy of BuildHeaders while removing matches from
							// _buildHeaders.
							foreach (string header in BuildHeaders.ToArray())
							{
								if (header.EndsWith(key.ToString()))
								{
									_moduleConfigs.Add(header);
									_buildHeaders.Remove(header);
								}
							}
						}
						else
						{
							// For example, directory "config" and key "conf_board.h" give
							// "config/conf_board.h", joined with the platform separator.
							string configFile = Path.Combine(configFilePath, key);
							_moduleConfigs.Add(configFile);
						}
					}
				}
				return _moduleConfigs;
			}
		}

		/// <summary>
		///     This list will be initialized from Python script
		/// </summary>
		public virtual List<string> ApiHeaders => GetBuildItems(ref _apiHeaders, _scope.BuildApiHeader);

		/// <summary>
		///     This list will be initialized from Python script
		/// </summary>
		public virtual List<string> UserLibraries => GetBuildItems(ref _userLibraries, _scope.BuildUserLibrary);
	} // class
} // namespace
