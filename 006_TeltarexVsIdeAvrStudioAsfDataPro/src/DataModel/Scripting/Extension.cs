using System;
using System.Linq;
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting
{
	/// <summary>
	/// Represents an Extension.
	/// </summary>
	public class Extension
	{
		/// <summary>
		/// Dynamic so that attribute and method lookups are resolved by the script runtime at call
		/// time; a missing attribute fails only when it is used.
		/// </summary>
		private readonly dynamic _extensionObject;

		/// <summary>
		/// Kept so that each module built by GetModule receives the same scope.
		/// </summary>
		private readonly dynamic _scope;

		/// <summary>
		/// The constructor. Takes the required parameters.
		/// </summary>
		/// <param name="extensionObject">The Python object that represents an extension.</param>
		/// <param name="scope">The scope object.</param>
		public Extension(object extensionObject, object scope)
		{
			_extensionObject = extensionObject;
			_scope = scope;
		}

		/// <summary>
		/// Provides access to the extension object passed in the constructor.
		/// </summary>
		public dynamic ExtensionObject
		{
			get { return _extensionObject; }
		}

		/// <summary>
		/// Provides access to the scope object.
		/// </summary>
		public dynamic Scope
		{
			get { return _scope; }
		}

		/// <summary>
		/// Get the short name of the extension.
		/// </summary>
		public string ShortName
		{
			get
			{
				return _extensionObject.shortname;
			}
		}

		/// <summary>
		/// Gets the Organization of the extension.
		/// </summary>
		public string Organization
		{
			get
			{
				return _extensionObject.org;
			}
		}

		/// <summary>
		/// Get the Description of the extension.
		/// </summary>
		public string Description
		{
			get
			{
				return _extensionObject.description;
			}
		}

		/// <summary>
		/// Get the Version of the extension.
		/// </summary>
		public string Version
		{
			get
			{
				return _extensionObject.version;
			}
		}

		/// <summary>
		/// Get the Fullname of the extension.
		/// </summary>
		public string Fullname
		{
			get
			{
				return _extensionObject.fullname;
			}
		}

		/// <summary>
		/// Get the unique ID of the extension.
		/// </summary>
		public string Uuid
		{
			get
			{
				return _extensionObject.uuid;
			}
		}

		/// <summary>
		/// Get the author's name of the extension.
		/// </summary>
		public string Author
		{
			get
			{
				return _extensionObject.author_name;
			}
		}

		/// <summary>
		/// Generates Asf.h from a list of components.
		/// </summary>
		/// <param name="toolChain">The tool chain for which to generate the header.</param>
		/// <param name="moduleList">The list of modules for which to generate the header.</param>
		/// <param name="templateFile">The template file to use for the generation.</param>
		public string GetAsfHeaderContent(string toolChain, HashSet<dynamic> moduleList, string templateFile)
		{
			// The script expects a Python list, so the set's members are copied into an IronPython
			// list before the call; order follows the set's enumeration order.
			var moduleNamesList = new IronPython.Runtime.PythonList();
			foreach (var module in moduleList)
			{
				moduleNamesList.append(module);
			}
			// The script result is converted with ToString so the caller always receives a .NET
			// string.
			return _extensionObject.get_asf_h_content(toolChain, moduleNamesList, templateFile).ToString();
		}

		/// <summary>
		/// Gets all individual components for an MCU.
		/// </summary>
		/// <param name="mcuName">Name of the MCU to ensure support for.</param>
		/// <param name="toolChain">The tool chain that should be supported.</param>
		/// <returns>A list of supported modules.</returns>
		public IronPython.Runtime.PythonList LoadTopLevelModulesForMcu(string mcuName, string toolChain, bool isFdkProject)
		{
			// The device is looked up once and reused by both the first call and the fallback
			// call.
			var deviceObject = _extensionObject.get_mcu(mcuName);
			IronPython.Runtime.PythonList rtList;
			try
			{
				if (isFdkProject)
				{
					rtList = _extensionObject.get_items_for_mcu(deviceObject);
				}
				else
				{
					// Non-FDK projects restrict the top-level items to these asset types; the FDK
					// branch passes no filter and so receives whatever the script returns for the
					// device.
					string[] assetType = { "driver", "component", "service", "library", "build-specific" };
					rtList = _extensionObject.get_items_for_mcu(deviceObject, assetType);
				}
			}
			catch (Exception ex)
			{
				// The filtered call may throw when the script does not accept a type list, so the
				// call is retried with only the device; the first failure's message is reported
				// only when the retry also fails.
				try
				{
					rtList = _extensionObject.get_items_for_mcu(deviceObject);
				}
				catch
				{
					throw new Exception("Exception occured while fetching modules for MCU - " + ex.Message);
				}
			}
			return rtList;
		}

		/// <summary>
		/// Gets all individual components for an MCU.
		/// </summary>
		/// <param name="mcuName">Name of the MCU to ensure support for.</param>
		/// <param name="toolchain">The tool chain that should be supported.</param>
		/// <returns>A list of supported modules.</returns>
		public IronPython.Runtime.PythonList LoadAllModulesForMcu(string mcuName, string toolchain, bool isFdkProject)
		{
			try
			{
				if (isFdkProject)
				{
					return _extensionObject.get_all_modules_and_selectors(mcuName);
				}
				else
				{
					// Passed as the second argument for non-FDK projects; FDK projects and the
					// fallback call pass only the MCU name.
					var excludedModuleTypes = new[] { "application" };
					return _extensionObject.get_all_modules_and_selectors(mcuName, excludedModuleTypes);
				}
			}
			catch
			{
				// The unfiltered call is the fallback when the script rejects the extra argument;
				// here the message reported comes from the retry, not from the first failure.
				try
				{
					return _extensionObject.get_all_modules_and_selectors(mcuName);
				}
				catch (Exception ex)
				{
					throw new Exception("Exception occured while fetching modules for MCU - " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Gets the module object represented by the kit/component object.
		/// </summary>
		/// <param name="mod">The module/kit/component object for which to retrieve the module.</param>
		/// <param name="mcuName">Name of the device for which to load the module.</param>
		/// <param name="toolChain">The current tool chain.</param>
		/// <returns>An instance of module.</returns>
		internal Module GetModule(dynamic mod, string mcuName, string toolChain)
		{
			// The cast fails at runtime if the script object's id is not a string.
			var id = (string)mod.id;
			var result = new Module(this, id, mcuName, toolChain, mod, _scope);
			// A module that cannot resolve yields null, so callers must check for null; a resolved
			// module starts with its default configuration.
			if (result.CanResolve())
			{
				result.CurrentConfiguration = result.DefaultConfiguration;
			}
			else
			{
				return null;
			}
			return result;
		}
	}
}
