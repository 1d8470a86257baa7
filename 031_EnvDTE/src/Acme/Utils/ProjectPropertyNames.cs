namespace Acme.Utils
{
    /// <summary>
    /// Names of the project properties that hold the START configuration of a project.
    /// </summary>
    public static class ProjectPropertyNames
    {
        public const string AcmeProjectConfigElementName = "AcmeProjectConfig";
        public const string GpdscFilePathElementName = "AcmeGpdscFilePath";
        public const string AtzipPathElementName = "AcmeAtzipFilePath";
        public const string AtStartFilePathElementName = "AcmeAtStartFilePath";
    }
}
