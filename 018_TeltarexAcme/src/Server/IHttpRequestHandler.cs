/*
 * HTTP access used by the dashboard: GET text, POST JSON, and download to a file given JSON data.
 */
namespace Teltarex.Acme.Server
{
    /// <summary>
    /// Interface for HttpRequestHandler
    /// </summary>
    public interface IHttpRequestHandler
    {
        string GetResponse(string url);
        string PostRequest(string url, string jsonData);
        void DownloadFile(string url, string jsonData, string targetFile);
    }
}
