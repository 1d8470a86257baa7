/*
 * Runs the license manager's status command, parses its text output into key/value statistics, and
 * hands them to an uploader together with the default compiler version. The output is split into
 * lines. Only lines containing both "Product:" and "xc8" (ignoring case) are split on spaces and
 * parsed: words gather into a key until a word containing a colon ends it, and the word after that
 * becomes its value. A mode entry becomes a flag named by its value, the first version entry goes
 * under one fixed key, and any other key keeps its first value.
 */
using System;
using System.Collections.Generic;
using Teltarex.Studio.Services;
using Toolchain.XC8ToolchainProvider.XC8Common.XC8Statistics;
using Teltarex.Studio.Extensibility.Toolchain;
using System.Globalization;

namespace Toolchain.XC8ToolchainProvider.XC8Common.XC8LicenseInfo
{
    public class XC8LicenseInfoLogger
    {
        private const string BUCKET_ID = "xc-license";
        /// <summary>
        /// Toolchain id used to look up the default package, which supplies both the executor's
        /// directory and the version provider's package.
        /// </summary>
        private static string toolchainName = ToolchainNames.xc8Compiler;
        private static string xclmVersionKeyName = "xclmVersion";
        private IXC8StatisticsUploader _statUploader;
        private IXC8VersionProvider _versionProvider;

        public IXCLicenseManagerExecutor XclmExecutor { get; set; }

        /// <summary>
        /// Each default dependency asks the toolchain service for the default package separately.
        /// With no service or no package, the executor gets an empty path and the version provider
        /// gets null.
        /// </summary>
        public XC8LicenseInfoLogger() : this(new XC8StatisticsUploader(BUCKET_ID), new XCLicenseManagerExecutor(binPathFromToolchain()), new XC8VersionProvider(GetDefaultPackage(toolchainName)))
        {
        }

        /// <summary>
        /// Entries of the last run; each upload starts them afresh.
        /// </summary>
        public XCStatisticEntries xcStat = new XCStatisticEntries();

        /// <summary>
        /// initializes to XC8LicenseInfoLogger
        /// </summary>
        /// <param name="statUploader">Provides interface to upload </param>
        /// <param name="XclmExecutor">Executes XC License Manager</param>
        /// <param name="xc8VersionProvider">Provides XC8 Version information</param>
        public XC8LicenseInfoLogger(IXC8StatisticsUploader statUploader,IXCLicenseManagerExecutor XclmExecutor, IXC8VersionProvider xc8VersionProvider )
        {
            _statUploader = statUploader;
            this.XclmExecutor = XclmExecutor;
            _versionProvider = xc8VersionProvider;
        }

        /// <summary>
        /// Returns the default package's base path, or an empty string when there is none. An empty
        /// path makes the executor return no output.
        /// </summary>
        private static string binPathFromToolchain()
        {
            string binPathExecutable = string.Empty;
            ToolchainPackage package = GetDefaultPackage(toolchainName);

            if (package != null)
            {
                binPathExecutable = package.BasePath;
            }

            return binPathExecutable;
        }

        private static ToolchainPackage GetDefaultPackage(string toolchainName)
        {
            ToolchainPackage toolchainPackage = null;

            IToolchainService service = ATServiceProvider.ToolchainService;
            if (service != null)
            {
                IToolchainPackagesManager packageManager =
                    service.GetPackagesManager(toolchainName);
                if (packageManager != null)
                {
                    toolchainPackage = packageManager.DefaultPackage;
                }
            }

            return toolchainPackage;
        }

        public void logXCStatistics()
        {
            if (XclmExecutor != null)
            {
                // Empty output, as when the executor can't run, means nothing is parsed or
                // uploaded.
                string statusCMDOutput = XclmExecutor.executeXCLMForLicenseInfo();
                if (!string.IsNullOrEmpty(statusCMDOutput))
                {
                    uploadLicenseInfo(statusCMDOutput);
                }
            }
        }

        public void uploadLicenseInfo(string statusCMDOutput)
        {
            // A null argument throws here, because Split is called on it.
            string[] statusInfo = splitCMDOutput(statusCMDOutput);
            updateLicenseModeAndType(statusInfo);
        }

        private void updateLicenseModeAndType(string[] statusInfo)
        {
            xcStat.Clear();
            foreach (string licenseLine in statusInfo)
            {
                if (contains(licenseLine, "Product:") && contains(licenseLine, "xc8"))
                {
                    // A colon word followed by two spaces gets an empty string as its value.
                    // Elsewhere, the Trim in the key builder drops empty words.
                    List<string> splittedInfo = new List<string>((licenseLine.Split(new string[] { " " }, StringSplitOptions.None)));
                    extractXC8Stats(splittedInfo);
                }
            }
            if (_statUploader != null)
            {
                // If no xc8 product line produced an entry, the license is recorded as free, with
                // Product=xc8 and Free=true.
                if (statusInfo.Length != 0 && xcStat.Count == 0)
                {
                    constructXC8FreeStat();
                }
                addXCVersioninfo();
                _statUploader.uploadStatistics(xcStat);
            }
        }

        private void addXCVersioninfo()
        {
            if(_versionProvider != null)            
            {
                // The shown version provider returns 0.0 rather than null when it found no
                // version, so with that provider a DefaultXC8Version entry is always added.
                Version stat = _versionProvider.getXC8ToolchainVersion();
                if (stat != null)
                {
                    xcStat.Add("DefaultXC8Version", stat.ToString());
                }
            }
        }

        private void constructXC8FreeStat()
        {
            xcStat.Add("Product", "xc8");
            xcStat.Add("Free", "true");
        }

        /// <summary>
        /// Converts command line output to XCStatisticEntries dictionary
        /// </summary>
        /// <param name="infoList">Output of XCLM command executed</param>
        /// <returns>XCStatisticEntries with all XC informations</returns>
        private XCStatisticEntries extractXC8Stats(List<string> infoList)
        {
            // A key/value pair uses two words: the colon word and the word after it, even if that
            // word has a colon too.
            int keyTotalTrackerIndex = 2;
            String keyTemp = string.Empty;
            // Example: "Product: xc8 License Type: Workstation" gives Product=xc8. Then "License"
            // is held, and "Type:" ends the key, giving "License Type"=Workstation.
            for (int index = 0; index < infoList.Count;)
            {
                if (canSplitKeyValue(infoList,index))
                {
                    addXCStatAndValue(infoList,keyTemp, index);
                    keyTemp = string.Empty;
                    index += keyTotalTrackerIndex;
                }
                else
                {
                    appendKeyUntilSeparatorIsFound(infoList,ref keyTemp,ref index);
                }
            }
            return xcStat;
        }

        private bool canSplitKeyValue(List<string> infoList,int i)
        {
            return infoList[i].Contains(":");
        }

        private void appendKeyUntilSeparatorIsFound(List<string> infoList,ref string keyTemp, ref int i)
        {
            keyTemp = ((keyTemp + " " + infoList[i]).Trim());
            i++;
        }

        private void addXCStatAndValue(List<string> infoList,string keyTemp,int i)
        {
            // A key that ends the line has no value and is dropped.
            if (i + 1 >= infoList.Count)
            {
                return;
            }
            // Mode and version are detected from the colon word alone, and any words gathered
            // before it are dropped. A word such as "Model:" also contains "mode" and is treated
            // as a mode entry.
            if (isModeInfo(infoList[i]))
            {
                addModeInfo(infoList, i);
            }
            else if (isVersionString(infoList[i]))
            {
                // Only the first version entry is kept; later ones are ignored.
                if (!xcStat.ContainsKey(xclmVersionKeyName))
                {
                    xcStat.Add(xclmVersionKeyName, infoList[i + 1]);
                }
            }
            else
            {
                string key = (keyTemp + " " + infoList[i].Trim(new char[] { ':' })).Trim();
                // A repeated key keeps its first value.
                if (!xcStat.ContainsKey(key))
                {
                    xcStat.Add(key, infoList[i + 1]);
                }
            }
        }

        private bool isVersionString(string key)
        {
            return contains(key,"version");
        }

        private void addModeInfo(List<string> infoList, int i)
        {
            if (!xcStat.ContainsKey(infoList[i + 1]))
            {
                xcStat.Add(infoList[i + 1], "true");
            }
        }

        private bool isModeInfo(string key)
        {
            return contains(key, "mode");
        }

        private bool contains(string status,string subString)
        {
            // Case-insensitive substring search under the current culture's comparison rules.
            return CultureInfo.CurrentCulture.CompareInfo.IndexOf(status, subString, CompareOptions.IgnoreCase) >= 0;
        }

        public string[] splitCMDOutput(string statusCMDOutput)
        {
            // Splits only on the environment's newline, so on Windows, output separated by bare
            // "\n" stays a single line.
            return statusCMDOutput.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
        }

    }
}
