/*
 * Opens the manifest editor as a modal dialog over the IDE main window for one manifest file. The
 * base class keeps the file path and reads the manifest on demand. Each sealed subclass builds a
 * project- or solution-context view model from that read in its own constructor. The dialog's
 * result tells the caller whether to go on.
 */
using System.IO;
using EnvDTE;
using Fdk.Common.FdkManifest;
using Fdk.Ui.ExtensionManifestWindow.View;
using Fdk.Ui.ExtensionManifestWindow.ViewModel;
using Teltarex.VsIde.AvrStudio.Utils.Windows;

namespace Fdk.Ui.ExtensionManifestWindow
{
    public abstract class FdkManifestDesignViewInvoker
    {
        protected FdkManifestDesignViewInvoker(string fdkManifestFile)
        {
            FdkManifestFile = fdkManifestFile;
        }

        public string FdkManifestFile { get; set; }

        /// <summary>
        /// Reads the file again on every access; when the file is missing, the caller gets a new,
        /// empty FdkManifestInfo instead of null.
        /// </summary>
        public FdkManifestInfo FdkManifestInfo
        {
            get
            {
                FdkManifestInfo fdkManifestInfo = new FdkManifestInfo();
                if (File.Exists(FdkManifestFile))
                {
                    fdkManifestInfo = FdkManifestReader.Read(FdkManifestFile);
                }
                return fdkManifestInfo;
            }
        }

        /// <summary>
        /// Left abstract so each subclass sets it in its own constructor, after the base
        /// constructor has stored the path that FdkManifestInfo reads.
        /// </summary>
        public abstract FdkManifestControlViewModel FdkManifestControlViewModel { get; set; }

        public virtual bool ShowFdkManifestDesignView()
        {
            var userControl = new FdkManifest(FdkManifestControlViewModel);
            userControl.SetDteMainWindowAsOwner();
            var result = userControl.ShowModal();
            // ShowModal gives a nullable result; only an explicit true counts as accepted, so a
            // closed or cancelled dialog returns false.
            if (result != null && result.Value)
                return true;
            return false;
        }
    }

    public sealed class ProjContextFdkManifestDesignViewInvoker : FdkManifestDesignViewInvoker
    {
        public override FdkManifestControlViewModel FdkManifestControlViewModel { get; set; }

        public ProjContextFdkManifestDesignViewInvoker(string fdkManifestFile, Project project): base(fdkManifestFile)
        {
            FdkManifestControlViewModel = new ProjectContextManifestViewModel(FdkManifestInfo, fdkManifestFile, project);
        } 
    }

    public sealed class SlnContextFdkManifestDesignViewInvoker : FdkManifestDesignViewInvoker
    {
        public override FdkManifestControlViewModel FdkManifestControlViewModel { get; set; }

        public SlnContextFdkManifestDesignViewInvoker(string fdkManifestFile)
            : base(fdkManifestFile)
        {
            FdkManifestControlViewModel = new SolutionContextManifestViewModel(FdkManifestInfo, fdkManifestFile);
        }
    }
}
