namespace Acme.Utils
{
    /// <summary>
    /// Browser that hosts the START page.
    /// </summary>
    public enum StartBrowserType
    {
        ChromiumEmbedded = 0,
    }
}
