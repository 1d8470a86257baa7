/*
 * Assembles the project-level ASF XML element. The constructor creates the root element with its
 * id, caption, device and workspace attributes. GetAsfXmlElementInstance then appends child groups
 * in a fixed sequence, using the shared base helpers and AsfXmlGeneratorState. Whether the project
 * has an application module decides whether that module's files and dependencies are inlined here
 * or referenced through a require on the module id. Toolchain options come from
 * ToolchainOptionsGenerator.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Fdk.DataProvider.DataModel.AsfXml;
using Platforms = Teltarex.Studio.Services.Device.Platforms;

namespace Fdk.MetaGenerator.AsfXmlGenerators
{
    /// <summary>
    /// Generates a new Project Type AsfXmlElement
    /// </summary>
    public class AsfXmlProjectElementGenerator : AsfXmlGeneratorBase
    {
        private readonly AsfXmlProjectElement _asfXmlProjectElement;

        /// <summary>
        /// Constructor that configures an AsfXmlProjectElement used as root
        /// </summary>
        /// <param name="asfXmlGeneratorState"></param>
        public AsfXmlProjectElementGenerator(AsfXmlGeneratorState asfXmlGeneratorState) : base(asfXmlGeneratorState)
        {
            // The caption joins the project name and the lowercased device, so name "My App" and
            // device "abc" give "My App - abc"; the device is also passed as the element's device
            // value.
            _asfXmlProjectElement = new AsfXmlProjectElement(
                asfXmlGeneratorState.ProjectId, asfXmlGeneratorState.ProjectCaption + " - " + asfXmlGeneratorState.Device,
                asfXmlGeneratorState.Device, AsfXmlProjectType.Normal);

            // Spaces are removed after lowercasing, so "My App" yields workspace "myapp"; this
            // ToLower uses the current culture, unlike ModuleId's invariant lowercasing.
            // true.ToString() is "True", which is lowercased to "true" for both force attributes.
            var workspaceAttr = new XAttribute("workspace-name", asfXmlGeneratorState.ProjectCaption.ToLower().Replace(" ", ""));
            var forceCaptionAttr = new XAttribute("force-caption", true.ToString().ToLower());
            var forceDescriptionAttr = new XAttribute("force-description", true.ToString().ToLower());
            _asfXmlProjectElement.Add(workspaceAttr);
            _asfXmlProjectElement.Add(forceCaptionAttr);
            _asfXmlProjectElement.Add(forceDescriptionAttr);
        }

        /// <summary>
        /// Uses the subMethods to construct the whole Project Type AsfXmlElement
        /// </summary>
        /// <returns>A completely configured Project AsfXmlElement</returns>
        public override IAsfXmlElement GetAsfXmlElementInstance()
        {
            _asfXmlProjectElement.Add(GetMoveToRootElement());
            _asfXmlProjectElement.Add(GetInfoElements());
            _asfXmlProjectElement.Add(GetProjectAsfXmlBuildElements());
            _asfXmlProjectElement.Add(GetConfigElements());

            // Retrieve toolchain options element dynamically
            _asfXmlProjectElement.Add(GetToolchainOptionsBuildTypeElements());

            // With an application module, its build files and external dependencies go straight
            // into this element. Without one, GetProjectAsfXmlBuildElements adds a require on
            // State.ModuleId instead, the same id the module generator gives its element.
            if (State.ProjectHasApplicationModule)
            {
                _asfXmlProjectElement.Add(GetAsfXmlBuildElements());
                _asfXmlProjectElement.Add(GetExternalDependencies());
            }

            _asfXmlProjectElement.Add(GetAsfXmlHelpElements());
            _asfXmlProjectElement.Add(GetAsfXmlGeneratorElements());
            _asfXmlProjectElement.Add(GetToolchainOpitonsBuildElements());
            return _asfXmlProjectElement;
        }

        /// <summary>
        /// A new ToolchainOptionsGenerator is built from State.Project both here and in
        /// GetToolchainOptionsBuildTypeElements; this one supplies the module elements.
        /// </summary>
        private IList<IAsfXmlElement> GetToolchainOpitonsBuildElements()
        {
            var toolchainOptionsElementGenerator = new ToolchainOptionsGenerator(State.Project);
            return toolchainOptionsElementGenerator.GenerateAsfModuleElements();

        }

        private List<IAsfXmlElement> GetAsfXmlGeneratorElements()
        {
            var asfXmlGeneratorElements = new List<IAsfXmlElement>();
            // Any platform other than the three matched below keeps this avr32 default; Avr32 sets
            // the same value explicitly.
            var generatorEnum = "xdk_avr32gcc";

            switch (Project.Platform)
            {
                case Platforms.AVR8:
                    generatorEnum = "xdk_avrgcc";
                    break;
                case Platforms.Avr32:
                    generatorEnum = "xdk_avr32gcc";
                    break;
                case Platforms.Arm:
                    generatorEnum = "xdk_armgcc";
                    break;
            }
            var asfXmlGeneratorElement = new AsfXmlGeneratorElement(generatorEnum);
            asfXmlGeneratorElements.Add(asfXmlGeneratorElement);

            return asfXmlGeneratorElements;
        }

        private List<IAsfXmlElement> GetProjectAsfXmlBuildElements()
        {

            var projectAsfXmlBuildElements = new List<IAsfXmlElement>();


            // The board requirement uses the framework config's board id and lowercased content
            // id, and is added only when the project reports board info.
            if (Project.HasBoardInfo)
            {
                projectAsfXmlBuildElements.Add(new AsfXmlExternalRequireElement(State.SelectedProjectFrameworkConfig.BoardInfo.Id, State.SelectedProjectFrameworkConfig.BoardInfo.ContentId.ToLower()));
            }

            if (!State.ProjectHasApplicationModule)
            {
                projectAsfXmlBuildElements.Add(new AsfXmlRequireElement(State.ModuleId));
            }
            return projectAsfXmlBuildElements;
        }

        /// <summary>
        /// Runs in two passes. The first emits each selected option that has a non-empty config
        /// value and a resolvable key, skipping keys that also appear in ConfigurationInfo. The
        /// second emits every ConfigurationInfo entry with a non-empty Val. If option key "CONF_X"
        /// has value "1" and ConfigurationInfo holds "CONF_X" with Val "2", only CONF_X=2 is
        /// emitted. If that Val is empty, CONF_X is dropped entirely.
        /// </summary>
        private List<IAsfXmlElement> GetConfigElements()
        {
            var configElements = new List<IAsfXmlElement>();

            IDictionary<string, ConfigurationOption> configConstantsDictionary = State.SelectedProjectFrameworkConfig.ConfigurationInfo;

            foreach (var pair in State.SelectedProjectFrameworkConfig.SelectedOptions)
            {
                if (string.IsNullOrEmpty(pair.Value.ConfigValue))
                {
                    continue;
                }

                var configKey = Project.GetConfigKey(pair.Value.ModuleId, pair.Value.ContentId);
                if (string.IsNullOrEmpty(configKey))
                {
                    continue;
                }

                if (configConstantsDictionary.ContainsKey(configKey))
                {
                    continue;
                }

                configElements.Add(new AsfXmlConfigElement(configKey, pair.Value.ConfigValue));
            }

            // adding additional configuration which have no selected option
            foreach (var config in configConstantsDictionary)
            {
                //Config element must have Val(oue) which is used i
                //as configValue in metadata
                if (string.IsNullOrEmpty(config.Value.Val))
                {
                    continue;
                }
                configElements.Add(new AsfXmlConfigElement(config.Key, config.Value.Val));
            }

            return configElements;
        }

        // Retrieving build type and subtype dynamically.
        private IList<IAsfXmlElement> GetToolchainOptionsBuildTypeElements()
        {
            var toolchainOptionsElementGenerator = new ToolchainOptionsGenerator(State.Project);
            return toolchainOptionsElementGenerator.GenerateAsfBuildTypeElements();
        }
    }
}
