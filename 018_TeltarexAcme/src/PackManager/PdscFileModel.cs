/*
 * Maps the XML of a pack description onto plain classes for XmlSerializer. The properties match
 * the XML element and attribute names case for case, which is why they keep lower-case or
 * underscore names. Generators and conditions sit inside wrapper elements. Components, files and
 * condition terms are repeated elements with no wrapper around them.
 */
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Acme.PackManager
{
    /// <summary>
    /// A pack description (.pdsc / .gpdsc): package, generators, conditions and components with their files.
    /// </summary>
    [XmlRoot("package")]
    public class PdscFileModel
    {
        public string vendor { get; set; }
        public string name { get; set; }
        public string description { get; set; }

        /// <summary>
        /// XmlArray with XmlArrayItem expects &lt;generators&gt;&lt;generator
        /// .../&gt;&lt;/generators&gt;. A missing wrapper element leaves the array null, not empty.
        /// </summary>
        [XmlArray("generators"), XmlArrayItem("generator")]
        public PdscGenerator[] generators { get; set; }

        [XmlArray("conditions"), XmlArrayItem("condition")]
        public PdscCondition[] conditions { get; set; }

        public PdscComponents components { get; set; }
    }

    public class PdscGenerator
    {
        [XmlAttribute] public string id { get; set; }
        public string description { get; set; }
        public PdscSelect select { get; set; }
    }

    /// <summary>The device the generator produced the files for.</summary>
    public class PdscSelect
    {
        [XmlAttribute] public string Dname { get; set; }
        [XmlAttribute] public string Dvendor { get; set; }
    }

    public class PdscCondition
    {
        [XmlAttribute] public string id { get; set; }
        public string description { get; set; }
        /// <summary>
        /// Plain XmlElement on an array reads every &lt;require&gt; child of &lt;condition&gt;
        /// directly, in document order, with no wrapper element.
        /// </summary>
        [XmlElement("require")] public PdscConditionTerm[] requires { get; set; }
        [XmlElement("accept")] public PdscConditionTerm[] accepts { get; set; }
        [XmlElement("deny")] public PdscConditionTerm[] denies { get; set; }
    }

    /// <summary>One require/accept/deny element; its attributes are the terms (Dname, Tcompiler, Cclass, condition, ...).</summary>
    public class PdscConditionTerm
    {
        /// <summary>
        /// XmlAnyAttribute gathers every attribute the serializer has not mapped to a property. No
        /// attribute is mapped here, so it holds all of them, whatever their names.
        /// </summary>
        [XmlAnyAttribute] public XmlAttribute[] Attributes { get; set; }

        [XmlIgnore] public string Cclass => this["Cclass"];
        [XmlIgnore] public string Cgroup => this["Cgroup"];
        [XmlIgnore] public string Cversion => this["Cversion"];

        /// <summary>
        /// Returns the value of the first attribute whose name matches exactly, case included. It
        /// returns null when there are no attributes or no attribute has that name, so Cclass and
        /// the other typed shortcuts can be null.
        /// </summary>
        public string this[string term] => Attributes?.FirstOrDefault(a => a.Name == term)?.Value;
    }

    public class PdscComponents
    {
        /// <summary>
        /// Each &lt;component&gt; child of &lt;components&gt; becomes one element of this array.
        /// </summary>
        [XmlElement("component")] public PdscComponent[] Component { get; set; }
    }

    public class PdscComponent
    {
        [XmlAttribute] public string Cvendor { get; set; }
        [XmlAttribute] public string Cclass { get; set; }
        [XmlAttribute] public string Cgroup { get; set; }
        [XmlAttribute] public string Csub { get; set; }
        [XmlAttribute] public string Cvariant { get; set; }
        [XmlAttribute] public string Cversion { get; set; }
        [XmlAttribute] public string condition { get; set; }
        [XmlAttribute] public string generator { get; set; }
        public string description { get; set; }
        public string RTE_Components_h { get; set; }
        public PdscFiles files { get; set; }
    }

    public class PdscFiles
    {
        [XmlElement("file")] public PdscFile[] files { get; set; }
    }

    public class PdscFile
    {
        [XmlAttribute] public string name { get; set; }
        /// <summary>
        /// XmlSerializer matches the attribute text against the enum member names. A category that
        /// is not in PdscFileCategory makes deserialization of the whole file throw.
        /// </summary>
        [XmlAttribute] public PdscFileCategory category { get; set; }
        [XmlAttribute] public string attr { get; set; }
        [XmlAttribute] public string condition { get; set; }
        [XmlAttribute] public string src { get; set; }
    }

    /// <summary>The file categories of the pack description format.</summary>
    public enum PdscFileCategory
    {
        doc, header, include, library, @object, source, sourceC, sourceCpp, sourceAsm, linkerScript, utility, image,
        preIncludeGlobal, preIncludeLocal, genSource, genHeader, genParams, genAsset, other
    }
}
