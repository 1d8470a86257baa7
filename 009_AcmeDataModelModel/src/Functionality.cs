using Acme.Utils;

namespace Acme.DataModel.Model
{
    /// <summary>
    /// The JSON keys differ from the property names: ProjectType is read and written as "type", and
    /// Name as "name".
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class Functionality
    {
        /// <summary>
        /// Gets or sets the name of the Functionality as seen by user
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "userLabel")]
        public string UserLabel { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier of the Functionality
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type of the functionality project.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "type")]
        public string ProjectType { get; set; }     
    }
}
