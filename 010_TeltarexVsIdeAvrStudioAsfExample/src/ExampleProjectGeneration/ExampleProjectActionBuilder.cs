/*
 * Turns a project template into project-generation data. The constructor stores the template and
 * flags, and leaves the generator unset. LoadProjectData(scope) finds the template's extension and
 * ASF version, asks it for the generator matching the template id, wraps that in a
 * ProjectGenerator, and passes it to the other LoadProjectData overload with the header template.
 * Generator-dependent members such as LoadFrameworkConfig and GetImportFileInfo must run after a
 * generator is assigned. The framework config is rewritten so that every configuration entry
 * carries a default attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectData;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration
{
	public partial class ExampleProjectActionBuilder
	{
		public ProjectTemplateData ProjectTemplateData { get; private set; }

		private IProjectGenerator _projectGenerator;

		public bool IsActionAdd { get; private set; }

		private bool _isCustomDistributionProject;

		private bool _isProjectDataLoaded;

		private IList<IModuleActionInfo> _actions;

		private string _asfHeaderTemplate = string.Empty;

		protected readonly List<String> CompilerLibraries = new List<String>();
		protected readonly Dictionary<String, ImportFileInfo> DistributeFiles = new Dictionary<String, ImportFileInfo>();
		protected readonly Dictionary<String, ImportFileInfo> BuildHeaders = new Dictionary<String, ImportFileInfo>();
		protected readonly Dictionary<String, ImportFileInfo> CompilerFiles = new Dictionary<string, ImportFileInfo>();
		protected readonly List<String> Include = new List<String>();
		protected readonly Dictionary<string, ImportFileInfo> BuildAssemblies = new Dictionary<String, ImportFileInfo>();
		protected readonly Dictionary<String, ImportFileInfo> CSource = new Dictionary<String, ImportFileInfo>();
		protected readonly List<String> Defines = new List<String>();
		protected readonly Dictionary<String, ImportFileInfo> UserLibraries = new Dictionary<String, ImportFileInfo>();
		protected String PostBuild = string.Empty;

		public ExampleProjectActionBuilder(ProjectTemplateData projectData, bool bAdd = true, bool isCustomDistributionProject = false)
		{
			ProjectTemplateData = projectData;
			// Stays null until a generator is supplied, so calling the generator-based helpers
			// before that would dereference null.
			_projectGenerator = null;
			IsActionAdd = bAdd;
			_isCustomDistributionProject = isCustomDistributionProject;
		}

		public String FramworkConfig { get; private set; }

		/// <summary>
		/// Reads the config XML from the generator and picks a path by whether a configurations
		/// element exists. Any exception, including malformed XML, is swallowed, and FramworkConfig
		/// then keeps whatever text it held when the exception occurred.
		/// </summary>
		private void LoadFrameworkConfig()
		{
			FramworkConfig = _projectGenerator.GetFrameworkConfig(); 

			try
			{
				// check if the project uses the new configurations management 
				if (XElement.Parse(FramworkConfig).Element("configurations") != null)
				{
					HandleProjects3Dot1AndAfter();
				}
				else
				{
					HandleOldProjectsBefore3Dot1();
				}
			}
			catch
			{
			} 
		}

		private void HandleOldProjectsBefore3Dot1()
		{
			var root = XElement.Parse(FramworkConfig);
			var configElement = new XElement("configurations");

			var config = _projectGenerator.GetProjectConfiguration();
			// When the generator returns no configuration, an empty configurations element is
			// still appended below.
			if (config != null)
			foreach (var c in config)
			{
				var config_element = new XElement("configuration");
				// For example, key A with value 1 becomes a configuration element with key A,
				// value 1 and default 1, plus the ASF content id.
				config_element.Add(new XAttribute("key", c.Key.ToString()));
				config_element.Add(new XAttribute("value", c.Value.ToString()));
				config_element.Add(new XAttribute("default", c.Value.ToString()));
				// asf project context by default
				config_element.Add(new XAttribute("content-id", GlobalNames.AsfContentId));
				    
				configElement.Add(config_element);
			}

			root.Add(configElement);

			FramworkConfig = root.ToString();
		}

		private void HandleProjects3Dot1AndAfter()
		{
			// fill out default tags in XML
			XElement root = XElement.Parse(FramworkConfig);
			XElement configurations = root.Element("configurations");
			if (configurations != null)
			{
				// Copies each child's current value into default, so default records the value the
				// template shipped with; children without a value attribute are left unchanged.
				foreach (XElement conf in configurations.Elements())
				{
					XAttribute value = conf.Attribute("value");
					if (value != null)
						conf.SetAttributeValue("default", value.Value);
				}
			}
			FramworkConfig = root.ToString();
		}

		/// <summary>
		/// Expects a pair: index 0 is the destination path, and index 1 is an object whose
		/// extension gives uuid and version for the distribution lookup. It is flagged as a project
		/// file when its PythonType equals the generator's Project type.
		/// </summary>
		private ImportFileInfo GetImportFileInfo(dynamic listItems)
		{
			var info = new ImportFileInfo
			{
				DestinationPath = (string)listItems[0]
			};
			dynamic extension = listItems[1].extension;
			info.IsProjectFile = listItems[1].PythonType == _projectGenerator.GetPythonType(PythonTypes.Project);
			info.Distribution =
				AsfDistributionManager.Instance.GetDistribution(extension.uuid,
					extension.version);
			return info;
		}

		public void LoadProjectData(dynamic scope)
		{
			var mgr = AsfDistributionManager.Instance;

			dynamic pe = mgr.GetVersion(ProjectTemplateData.ExtensionId, ProjectTemplateData.AsfVersion).ExtensionWrapper.ExtensionObject;
			dynamic src = pe.get_generator_from_project_id(ProjectTemplateData.Id);

			// With no generator for this template id, the method returns and leaves all builder
			// state untouched.
			if (src == null)
			{
				return;
			}

			LoadProjectData((IProjectGenerator)new ProjectGenerator(src, scope), AsfExtensionManager.Instance.AsfHeaderTemplate);
		}
	}
}
