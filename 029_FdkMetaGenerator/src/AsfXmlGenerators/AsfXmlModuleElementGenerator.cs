using Teltarex.Studio.Extensibility.Toolchain;
using Fdk.Common.FdkManifest;
using Fdk.DataProvider.DataModel.AsfXml;

namespace Fdk.MetaGenerator.AsfXmlGenerators
{
    /// <summary>
    /// Generates a new Module AsfXmlElement
    /// </summary>
    public class AsfXmlModuleElementGenerator : AsfXmlGeneratorBase
    {
        private readonly AsfXmlModuleElement _asfXmlModuleElement;

        /// <summary>
        /// Constructor that configures an AsfXmlModuleElement used as root
        /// </summary>
        /// <param name="asfXmlGeneratorState"></param>
        public AsfXmlModuleElementGenerator(AsfXmlGeneratorState asfXmlGeneratorState) : 
            base(asfXmlGeneratorState)
        {
            // The module id and project caption are fixed here, so repeated calls to
            // GetAsfXmlElementInstance add to the same element.
            _asfXmlModuleElement = new AsfXmlModuleElement(asfXmlGeneratorState.ModuleId,
                AsfXmlModuleType.Application,State.ProjectCaption);
        }

        /// <summary>
        /// Uses the subMethods to construct the whole Module Type AsfXmlElement
        /// </summary>
        /// <returns>A completely configured Module AsfXmlElement</returns>
        public override IAsfXmlElement GetAsfXmlElementInstance()
        {
            // Every call adds another set of children to the same module element, so the generator
            // is meant to be called once.
            _asfXmlModuleElement.Add(GetMoveToRootElement());
            _asfXmlModuleElement.Add(GetAsfXmlBuildElements());
            _asfXmlModuleElement.Add(GetDeviceSupportElements());
            _asfXmlModuleElement.Add(GetExternalDependencies());

            return _asfXmlModuleElement;
        }
    }
}
