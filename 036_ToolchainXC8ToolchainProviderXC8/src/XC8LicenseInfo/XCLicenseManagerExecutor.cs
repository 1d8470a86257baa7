/*
 * Runs the license manager executable from a given bin directory with the status option and
 * returns its standard output. Nothing runs, and an empty string is returned, when the directory
 * is empty or missing. Failures to start the process or read its output are reported as
 * information and also give empty output.
 */
using System;
using System.Diagnostics;
using System.IO;
using Teltarex.Studio.Services;

namespace Toolchain.XC8ToolchainProvider.XC8Common.XC8LicenseInfo
{
    public class XCLicenseManagerExecutor : IXCLicenseManagerExecutor
    {
        private string _binPath = string.Empty;

        public XCLicenseManagerExecutor(string binPath)
        {
            _binPath = binPath;
        }

        public string executeXCLMForLicenseInfo()
        {
            string outputOfCmd = string.Empty;
            if ((!string.IsNullOrEmpty(_binPath)) && Directory.Exists(_binPath) )
            {
                try
                {

                    Process p = new Process();
                    p.StartInfo = getXCLMProcessInfo();
                    p.Start();
                    // ReadToEnd blocks until the process closes its standard output, so the 200 ms
                    // wait that follows only limits how long the code waits for the process to
                    // exit.
                    outputOfCmd = p.StandardOutput.ReadToEnd();
                    p.WaitForExit(200);
                }
                catch(Exception ex)
                {
                    ATServiceProvider.StatusService.ReportInformation(string.Format("Update to execute XC License Manager due to {0}", ex.Message));
                }
            }
            return outputOfCmd;
        }

        private ProcessStartInfo getXCLMProcessInfo()
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardError = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.WorkingDirectory = _binPath;
            startInfo.Arguments = constructArgument();
            // Because UseShellExecute is off, FileName must be resolvable on its own, which is why
            // a full path is built below.
            startInfo.FileName = getXCLMFile();
            return startInfo;
        }

        private string constructArgument()
        {
            return " -status";
        }

        private string getXCLMFile()
        {
            string xclmFile = string.Empty;
            string filePath = Path.Combine(_binPath, "xclm.exe");
            if (File.Exists(filePath))
            {
                // The full path: with UseShellExecute off the working directory is not searched.
                // When xclm.exe is missing it is empty and Start throws, which the caller catches.
                xclmFile = filePath;
            }
            return xclmFile;
        }

    }
}
