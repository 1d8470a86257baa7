/*
 * Lets COM clients package the open solution or the first selected project through the singleton
 * returned by Instance. Each packaging call checks that packaging is supported, writes an
 * extension manifest and a license.txt into a VSIX folder beside the solution or project, and runs
 * the packager on the WPF dispatcher. It clears both packaging flags, polls IsPackagingDone every
 * 100 ms, and then reports PackagingSuccessful; no code in this class sets the completion flag to
 * true.
 */
namespace Fdk.Ui.Automation
{
    using Asf.Service.Interface;
    using EnvDTE;
    using Fdk.Common;
    using Fdk.Common.FdkManifest;
    using Fdk.DataProvider.ProjectSettingsSaver;
    using Fdk.Ui.PrepareDirManager;
    using Microsoft.VisualStudio.Shell;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Threading;
    using Thread = System.Threading.Thread;
    using System.Windows;

    [ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), ExcludeFromCoverage]
    public class FdkAutomation
    {
        public static FdkAutomation Instance
        {
            get
            {
                return FdkAutomationObject;
            }
        }

        public bool IsRunFromIntegrationTestContext
        {
            get;
            set;
        }

        /// <summary>
        /// Both packaging methods reset this to false before starting and block until it becomes
        /// true, so a caller that never sets it leaves them waiting.
        /// </summary>
        public bool IsPackagingDone
        {
            get;
            set;
        }

        /// <summary>
        /// Read as the result once IsPackagingDone is true, and reset at the start of each run so
        /// an earlier success is not reported again.
        /// </summary>
        public bool PackagingSuccessful
        {
            get;
            set;
        }

        public bool PackageSolution(string name, string orgname, string shorName, string author, string uuid, string version)
        {
            FDKQueryStatusResult fdkQueryStatusResult = FDKQueryStatusResult.NOTSUPPORTED;
            // The query writes its verdict into the ref argument, which starts as NOTSUPPORTED, so
            // an unchanged value means packaging is unavailable and nothing is written to disk.
            PackageManager.GetInstance.GetQueryStatusResultForPackageSolutionAsVsix(ref fdkQueryStatusResult);
            if (fdkQueryStatusResult == FDKQueryStatusResult.NOTSUPPORTED)
            {
                return false;
            }
            FdkManifestInfo fdkmanifestInfo = new FdkManifestInfo
            {
                AllUsers = "true",
                Author = author,
                Org = orgname,
                ShortName = shorName,
                Name = name,
                Version = version,
                Id = uuid
            };
            DTE dte = (DTE) Package.GetGlobalService(typeof(DTE));
            // For a solution at C:\S\App.sln the manifest goes to C:\S\VSIX\extension.xdkmanifest
            // and license.txt to C:\S\VSIX; exceptions from these file steps are outside the try
            // block and reach the caller.
            string fileName = Path.Combine(Path.GetDirectoryName(dte.Solution.FullName), @"VSIX\extension.xdkmanifest");
            string path = Path.GetDirectoryName(fileName);
            Directory.CreateDirectory(path);
            new FdkManifestWriter(fileName).Write(fdkmanifestInfo);
            File.WriteAllText(path + @"\license.txt", "License Agreement");
            try
            {
                this.IsPackagingDone = false;
                this.PackagingSuccessful = false;
                // Invoke runs the delegate synchronously on the UI thread; the loop below then
                // waits for IsPackagingDone, which may be set after the call has returned.
                Application.Current.Dispatcher.Invoke(delegate {
                    PackageManager.GetInstance.PackageSolution(fdkmanifestInfo, true);
                });
                while (!this.IsPackagingDone)
                {
                    Thread.Sleep(100);
                }
            }
            catch
            {
                return false;
            }
            return this.PackagingSuccessful;
        }

        /// <summary>
        /// Sets the flag on the shared XdkSettingsContext before saving, so the persisted setting
        /// matches the new in-memory value.
        /// </summary>
        public void SetBuildBeforePackaging(bool build)
        {
            IXdkSettingsSaver xdkSettingsSaver = XdkSettingsContext.XdkSettingsSaver;
            XdkSettingsContext.RebuildAndExport = build;
            xdkSettingsSaver.SaveXdkSettingRebuildAndExport();
        }

        /// <summary>
        /// Same flow as PackageSolution but for the first selected project, returning a list for
        /// COM callers: a single "False" entry when packaging is unsupported, throws or fails, and
        /// an empty list on success.
        /// </summary>
        public ArrayList GenerateExtension(string name, string orgname, string shorName, string author, string uuid, string version)
        {
            List<string> list = new List<string> { false.ToString() };
            FDKQueryStatusResult fdkQueryStatusResult = FDKQueryStatusResult.NOTSUPPORTED;
            PackageManager.GetInstance.GetQueryStatusResultForPackageSolutionAsVsix(ref fdkQueryStatusResult);
            if (fdkQueryStatusResult == FDKQueryStatusResult.NOTSUPPORTED)
            {
                return new ArrayList(list);
            }
            FdkManifestInfo fdkmanifestInfo = new FdkManifestInfo
            {
                AllUsers = "true",
                Author = author,
                Org = orgname,
                ShortName = shorName,
                Name = name,
                Version = version,
                Id = uuid
            };
            string fileName = Path.Combine(Path.GetDirectoryName(ProjectUtilities.GetFirstSelectedProject().FullName), @"VSIX\extension.xdkmanifest");
            string path = Path.GetDirectoryName(fileName);
            Directory.CreateDirectory(path);
            new FdkManifestWriter(fileName).Write(fdkmanifestInfo);
            File.WriteAllText(path + @"\license.txt", "License Agreement");
            try
            {
                this.IsPackagingDone = false;
                this.PackagingSuccessful = false;
                Application.Current.Dispatcher.Invoke(delegate {
                    PackageManager.GetInstance.PackageProject(fdkmanifestInfo, true);
                });
                while (!this.IsPackagingDone)
                {
                    Thread.Sleep(100);
                }
            }
            catch
            {
                return new ArrayList(list);
            }
            if (this.PackagingSuccessful)
            {
                // Success is signalled by removing the "False" marker, leaving an empty list.
                list.Clear();
            }
            return new ArrayList(list);
        }
        private static readonly FdkAutomation FdkAutomationObject = new FdkAutomation();
    }
}
