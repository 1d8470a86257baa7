using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
using IronPython.Runtime;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration
{
	public partial class ExampleProjectActionBuilder
	{
		public IEnumerable<IModuleActionInfo> Actions
		{
			// Built on first read and cached; later reads reuse the same sequence.
			get { return _actions ?? (_actions = LoadActions()); }
		}

		/// <summary>
		/// Gets a value indicating whether this project contains c++ files.
		/// </summary>
		/// <returns><c>true</c> if this project is c++; otherwise, <c>false</c>.</returns>
		public bool IsCppProject()
		{
			// Extension match is case-sensitive, so ".CPP" does not count.
			return CSource.Select(cfile => Path.GetExtension(cfile.Key)).Any(ext => ext == ".cpp");
		}

		/// <summary>
		/// Gets a value indicating whether this project is an application only example from ASF.
		/// Prerequisites selected by configuration or by device are skipped; if no application
		/// prerequisite remains, or one of them comes from the ASF content, the value is true.
		/// </summary>
		/// <value><c>true</c> if this project is an application only example from ASF; otherwise, <c>false</c>.</value>
		public bool IsApplicationModuleFromAsf
		{
			get
			{
				var toolchains = _projectGenerator.GetPrerequisites(true, false);
				var result = false;
				foreach (dynamic item in toolchains)
				{
					Extension extension = AsfExtensionManager.Instance.GetExtension(item.extension.uuid,
					 item.extension.version);
					// Prerequisites chosen by configuration or device do not decide whether the
					// example is application-only.
					if (item.PythonType == extension.Scope.SelectByConfig || item.PythonType == extension.Scope.SelectByDevice)
					{
						continue;
					}
					if (string.Compare(item.type.ToString(), "application", true) == 0)
					{
						result = true;
						// An application prerequisite from the ASF content settles the answer at
						// once; any other one makes the result false unless a later ASF one is
						// found.
						if (string.Compare(extension.Uuid, GlobalNames.AsfContentId, StringComparison.CurrentCultureIgnoreCase) == 0)
						{
							return true;
						}
					}
				}
				return !result;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="ExampleProjectActionBuilder"/> is using link as default.
		/// </summary>
		/// <value>
		///   <c>true</c> if link as default; otherwise, <c>false</c>.
		/// </value>
		public static bool GlobalCanAddAsLink
		{
			get
			{
				try
				{
					// Any failure reading the option, such as a missing category or no DTE
					// service, yields false.
					var sa = ((EnvDTE.DTE) Package.GetGlobalService(typeof (EnvDTE.DTE))).Properties["Teltarex Software Framework", "Custom Distribution Settings"]
						.Item("AddFilesAsLink").Value.ToString();
					bool x;
					// A value that does not parse as a boolean counts as false.
					return bool.TryParse(sa, out x) && x;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Gets the actions for configuration settings.
		/// </summary>
		/// <param name="configuration">The project configuration.</param>
		/// <param name="configurationSettings">The configuration settings.</param>
		/// <param name="toolchainConfigList">The toolchain configuration settings.</param>
		private List<IModuleActionInfo> GetActionsForConfigurationSettings(
			string configuration, PythonDictionary configurationSettings, PythonDictionary toolchainConfigList)
		{
			var settings = new List<IModuleActionInfo>();

			// Only "release" in any letter case maps to Release; every other name, including
			// unknown ones, becomes Debug.
			var projectConfiguration = configuration.ToLower() == "release" ? ProjectConfiguration.Release : ProjectConfiguration.Debug;

			var propertySetter = new PropertySetterActionInfo();
			propertySetter.ProjectConfiguration = projectConfiguration;

			foreach (var dicKey in configurationSettings.Keys)
			{
				var dicVal = configurationSettings[dicKey];
				// Scalar values only; nested lists and dictionaries in the configuration settings
				// are skipped here, and toolchain lists are taken from the second dictionary.
				if (!(dicVal is PythonList) && !(dicVal is PythonDictionary))
				{
					var settingValue = configurationSettings[dicKey].ToString();
					// When removing, each property is set to an empty string rather than dropped,
					// so the setter clears the value the add step wrote.
					if (IsActionAdd)
					{
						propertySetter.SetProperty(dicKey.ToString(), settingValue);
					}
					else
					{
						propertySetter.SetProperty(dicKey.ToString(), string.Empty);
					}
				}
			}

			if (toolchainConfigList != null)
			{
				foreach (var dicKey in toolchainConfigList.Keys)
				{
					var settingValue = toolchainConfigList[dicKey];
					var pythonList = settingValue as PythonList;
					// Non-list toolchain entries are ignored; removal sets an empty list.
					if (pythonList != null)
					{
						if (IsActionAdd)
						{
							propertySetter.SetProperty(dicKey.ToString(),
								pythonList.Select(item => item.ToString()).ToList());
						}
						else
						{
							propertySetter.SetProperty(dicKey.ToString(),
								new List<string>());
						}
					}
				}
			}
			// An action is returned only if some property was set, so empty settings yield an
			// empty list, not an empty setter.
			if (propertySetter.SettableProperties.Count > 0 || propertySetter.SettableListProperties.Count > 0)
			{
				settings.Add(propertySetter);
			}

			return settings;
		}
	}
}
