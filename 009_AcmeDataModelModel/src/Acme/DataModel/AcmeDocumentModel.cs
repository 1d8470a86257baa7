namespace Acme.DataModel
{
    /// <summary>
    /// Plain holder for the project and document names; nothing here validates or fills them in.
    /// </summary>
    public class AcmeDocumentModel
    {
        /// <summary>
        /// Gets or sets the unique name of the project
        /// </summary>
        public string ProjectUniqueName { get; set; }

        /// <summary>
        /// Gets or sets the file name of the project - eg. Project.cprj
        /// </summary>
        public string ProjectFileName { get; set; }
              
        /// <summary>
        /// Gets or sets the name of the acme document - eg: blink.c
        /// </summary>
        public string DocumentName { get; set; }
    }
}
