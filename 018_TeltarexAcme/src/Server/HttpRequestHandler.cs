/*
 * Sends HTTP requests with HttpWebRequest for the configurator client. A GET returns the body as
 * UTF-8 text. A POST sends a JSON body and either returns the reply text or streams it into a
 * file. Each method writes any exception to the Studio output window when a status service is
 * available, then rethrows it, so callers still see the failure.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Teltarex.Studio.Services;

namespace Teltarex.Acme.Server
{
    public class HttpRequestHandler : IHttpRequestHandler
    {
        #region Public methods
        /// <summary>
        /// Streams the reply into targetFile rather than loading it into memory, so large archives
        /// pass through unchanged.
        /// </summary>
        public void DownloadFile(string url, string jsonData, string targetFile)
        {
            try
            {
                var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                // ContentLength below is set from this byte count, not from the string length.
                byte[] data = ASCIIEncoding.ASCII.GetBytes(jsonData);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = data.Length;
                var requestStream = httpWebRequest.GetRequestStream();
                requestStream.Write(data, 0, data.Length);
                // Closing the request stream completes the body before GetResponse is called.
                requestStream.Close();

                // A non-success status raises a WebException here, which reaches the catch block.
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                var contentDisposition = httpResponse.GetResponseHeader("Content-Disposition");

                // OpenWrite does not truncate an existing file; DownloadProject passes a fresh,
                // empty temp file.
                using (Stream output = File.OpenWrite(targetFile))
                    using (Stream input = httpResponse.GetResponseStream())
                    {
                        input.CopyTo(output);
                    }
            }
            catch (Exception e)
            {
                ATServiceProvider.StatusService?.WriteOutputWindow(e.ToString());
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        public string GetResponse(string url)
        {
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.ContentType = "text/plain;charset=utf-8";
                httpWebRequest.Method = "GET";
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream(), Encoding.UTF8);
                string response = streamReader.ReadToEnd();

                return response;
            }
            catch (Exception e)
            {
                ATServiceProvider.StatusService?.WriteOutputWindow(e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Works like DownloadFile, but reads the whole reply as UTF-8 text and returns it.
        /// </summary>
        public string PostRequest(string url, string jsonData)
        {
            try
            {
                var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                byte[] data = ASCIIEncoding.ASCII.GetBytes(jsonData);

                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = data.Length;
                var requestStream = httpWebRequest.GetRequestStream();
                requestStream.Write(data, 0, data.Length);
                requestStream.Close();

                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream(), Encoding.UTF8);
                string response = streamReader.ReadToEnd();

                return response;
            }
            catch (Exception e)
            {
                ATServiceProvider.StatusService?.WriteOutputWindow(e.ToString());
                throw;
            }
        }
        #endregion
    }
}
