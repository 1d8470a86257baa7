using System.Collections.Generic;

namespace Teltarex.Acme.Server
{
    /// <inheritdoc cref="IExampleProjectInfo" />
    public class AcmeExampleProjectInfo : IExampleProjectInfo
    {
        /// <summary>
        /// Unique identifier of the example
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        /// End-user readable name of the example.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Description of the example
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Categories of example
        /// </summary>
        public List<string> Categories { get; set; }

        /// <summary>
        /// Unique instance identifier of the project
        /// </summary>
        public string ProjectIdentifier { get; set; }

        /// <summary>
        /// Optional board identifier
        /// </summary>
        public string Board { get; set; }
    }
}
