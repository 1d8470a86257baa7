using System.Collections.Generic;

namespace Acme.DataModel.Model
{
    /// <summary>
    /// The DataMember names set the JSON keys. Renaming a property keeps the format, but changing a
    /// Name string breaks existing files. A key missing from the input leaves its property null,
    /// and that includes Functionalities.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class AcmeJsonConfig
    {
        /// <summary>
        /// Gets or sets the list of  implemented functionalities.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "functionalities")]
        public List<Functionality> Functionalities { get; set; }

        /// <summary>
        /// Gets or sets the identified board for the project.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "boardIdentifier")]
        public string BoardIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the identified device for the project.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "deviceIdentifier")]
        public string DeviceIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the version for the configuration
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "version")]
        public string Version { get; set; }
    }
}
