/*
 * Builds an ASF XML string for a project by running one or two element generators over one shared
 * state and wrapping their elements in a root element. A project with an application module gets
 * only a project element. Any other project gets a module element followed by a project element.
 */
using System.Collections.Generic;
using System.Text;
using Fdk.DataProvider.DataModel.AsfXml;
using Fdk.MetaGenerator.AsfXmlGenerators;

namespace Fdk.MetaGenerator
{
    public static class AsfXmlGenerator
    {
        public static string GetAsfXmlString(IEnvDteProject envdteproject)
        {
            var asfXmlElements = new List<IAsfXmlElement>();

            // Built once from the project and handed to every generator, so they all read the same
            // state.
            var asfXmlGeneratorState = new AsfXmlGeneratorState(envdteproject);

            List<IAsfXmlGenerator> asfXmlGenerators = null;
            //If the project has an application module, we generate only the project element
            if (asfXmlGeneratorState.ProjectHasApplicationModule)
            {
                asfXmlGenerators = new List<IAsfXmlGenerator>
                {
                    new AsfXmlProjectElementGenerator(asfXmlGeneratorState)
                };
            }
            else //Generate both module and project element
            {
                // Elements are added in list order, so the module element comes before the project
                // element.
                asfXmlGenerators = new List<IAsfXmlGenerator>
                {
                    new AsfXmlModuleElementGenerator(asfXmlGeneratorState),
                    new AsfXmlProjectElementGenerator(asfXmlGeneratorState)
                };
            }

            foreach (var asfXmlGenerator in asfXmlGenerators)
            {
                asfXmlElements.Add(asfXmlGenerator.GetAsfXmlElement());
            }

            return GetAsfXmlString(asfXmlElements);
        }

        public static string GetAsfXmlString(IEnumerable<IAsfXmlElement> asfXmlElements)
        {
            var xmlObject = new StringBuilder();

            var rootElement = new AsfXmlRootElement("1.0");

            foreach (var element in asfXmlElements)
            {
                rootElement.Add(element);
            }

            // AppendLine adds a line terminator after the root element. An empty element sequence
            // still yields the root element alone.
            xmlObject.AppendLine(rootElement.ToString());

            return xmlObject.ToString();
        }
    }
}
