/*
 * Declares producers of an ASF XML element that also report a generator state.
 */
using Fdk.DataProvider.DataModel.AsfXml;

namespace Fdk.MetaGenerator.AsfXmlGenerators
{
    public interface IAsfXmlGenerator
    {
        IAsfXmlElement GetAsfXmlElement();
        AsfXmlGeneratorState State { get;  }
    }
}
