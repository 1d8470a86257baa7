/*
 * Opens an external configurator for a configuration file in one of three ways: a fixed start
 * address, a URL carrying the encoded file content, or a generated local HTML page carrying the
 * same content. The content is read from the file, or a fixed default when the file is missing,
 * then Base64-encoded and escaped. It is then either formatted into the URL template or
 * substituted into an embedded HTML template. Every launch goes through a single handler, which by
 * default starts the URL or path through the shell.
 */
using System;
using System.Diagnostics.CodeAnalysis;

[assembly: SuppressMessage("Microsoft.MaintainabilityRules", "SA1649:FileHeaderFileNameDocumentationMustMatchTypeName", Justification = "Reviewed. Suppression is OK here.")]

namespace Teltarex.Acme.Configure
{
    using global::Acme.Utils;
    using System.Diagnostics;
    using System.IO;
    using StringExtensions = global::Acme.Utils.StringExtensions;

    public class LaunchReconfigure
    {
        /// <summary>
        /// {0} receives the escaped Base64 content, which ends up in the fragment after #config/.
        /// </summary>
        private const string HostUrl = "http://configurator.example:8080/#config/{0}";
        private readonly string _configFilePath = string.Empty;
        private readonly Action<string> _launchUrlHandler = null;

        public LaunchReconfigure(string configFilePath, Action<string> launchHandler = null)
        {
            // Without a supplied handler LaunchUrl is used, so callers can redirect every launch
            // without a process being started.
            this._launchUrlHandler = (launchHandler == null) ? LaunchUrl : launchHandler;
            this._configFilePath = configFilePath;
        }

        public void LaunchWithPost()
        {
            string configContent = this.GetEncodedConfigurationFileContent();
            string htmlContent = this.GetGeneratedHtmlContent(configContent);
            string htmlPath = Path.Combine(Path.GetTempPath(), Path.GetTempFileName());
            // ChangeExtension alters only the path string; the .html file itself is created by
            // WriteAllText below.
            htmlPath = Path.ChangeExtension(htmlPath, ".html");
            File.WriteAllText(htmlPath, htmlContent);
            this._launchUrlHandler(htmlPath);
        }

        public void LaunchWithDefaultGetUrl()
        {
            this._launchUrlHandler("http://start.example");
        }

        public void LaunchWithGet()
        {
            var encodedConfigContent = this.GetEncodedConfigurationFileContent();
            var launchUrl = string.Format(HostUrl, encodedConfigContent);
            this._launchUrlHandler(launchUrl);
        }

        // $BASE_64_CONFIGXMLCONTENT$
        private string GetGeneratedHtmlContent(string encodedConfigContent)
        {
            var allContent = Utilities.GetEmbeddedResource<LaunchReconfigure>("Teltarex.Acme.Configure.AcmeLauncherTemplate.html");
            var tokens =
                new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "$BASE_64_CONFIGXMLCONTENT$", encodedConfigContent }
                };

            return StringExtensions.Replace(allContent, tokens);
        }

        private string GetEncodedConfigurationFileContent()
        {
            // Encoding runs first and escaping second, on the Base64 text; the same result feeds
            // both LaunchWithGet and LaunchWithPost.
            return EncodeUtils.GetEscapedEncoded64(EncodeUtils.Base64Encode(this.GetConfigurationFileContent()));
        }

        private string GetConfigurationFileContent()
        {
            // A missing file does not fail: a fixed JSON device description is encoded instead.
            if (!File.Exists(this._configFilePath))
                return "{\"device\": \"ATSAMD20E16\"}";

            using (var reader = new StreamReader(this._configFilePath))
            {
                return reader.ReadToEnd();
            }
        }

        [SuppressMessage("Microsoft.MaintainabilityRules", "SA1649:FileHeaderFileNameDocumentationMustMatchTypeName", Justification = "Accurate, since it has a text document that corresponds to the same name.")]
        [SuppressMessage("Microsoft.MaintainabilityRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter", Justification = "Accurate, since it has a text document that corresponds to the same name.")]
        private static void LaunchUrl(string url)
        {
            Process.Start(url);
        }
    }
}
