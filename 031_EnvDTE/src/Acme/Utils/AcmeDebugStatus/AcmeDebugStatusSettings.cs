namespace Acme.Utils.AcmeDebugStatus
{
    /// <summary>
    /// Settings of the options page, read by the logger and the START host.
    /// </summary>
    public static class AcmeDebugStatusSettings
    {
        public static bool ShowDebugStatus { get; set; }
        public static bool ShowMinimalInfo { get; set; }
        public static string TeltarexStartBackendURL { get; set; } = "https://start.teltarex.com";
        public static string TeltarexStartFrontendURL { get; set; } = "https://start.teltarex.com";
        public static StartBrowserType StartBrowser { get; set; }
        public static double ZoomLevel { get; set; }
        public static int NumberOfAtzipRevisionsToKeep { get; set; } = 10;
    }
}
