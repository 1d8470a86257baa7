/*
 * View-model data for one example project in the template selection UI: display text, image and
 * link URLs, help locations, and the template configuration it was built from. Only IsVisible
 * raises a change notification, so toggling it updates bound views while changes to the other
 * properties are not announced. SolutionProjectInfo copies an existing item into a new instance of
 * the derived type, which is the element type of ProjectRefs.
 */
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Interfaces;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Utils;
using Teltarex.VsIde.AvrStudio.Utils;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection
{
    public class ExampleProjectInfo : ViewModelBase<ExampleProjectInfo>
    {
        public string ProjectName { get; set; }

        public string ProjectDescription { get; set; }

        public string ProjectDeviceSeriesImageUrl { get; set; }

        public string ProjectDeviceSeries16X16ImageUrl { get; set; }

        public string ProjectKitName { get; set; }

        public string ProjectKitImage { get; set; }

        public string ProjectKitInfoWebPageUrl { get; set; }

        public string ProjectKitBuyKitWebPageUrl { get; set; }

        public string ExampleProjectHelpPageUrl { get; set; }

        public string ExampleProjectHelpPagePath { get; set; }

        public ExampleProjectTemplateConfigurationInfo ExampleProjectTemplateConfigurationInfo { get; set; }

        public string ExampleProjectExtensionDir { get; set; } 

        /// <summary>
        /// Starts as an empty list, so readers can enumerate it without a null check unless a
        /// caller assigns null.
        /// </summary>
        public IList<SolutionProjectInfo> ProjectRefs
        {
            get { return _projectRefs; }
            set { _projectRefs = value; }
        }  
        
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                // Notifies on every set, even when the value is unchanged.
                NotifyPropertyChanged(this.GetPropertyName(p => p.IsVisible));
            }
        }

        /// <summary>
        /// Items are visible by default.
        /// </summary>
        private bool _isVisible = true;
        private IList<SolutionProjectInfo> _projectRefs = new List<SolutionProjectInfo>();
    }

    /// <summary>
    /// Solution Example Project Info
    /// </summary>
    public class SolutionProjectInfo : ExampleProjectInfo
    {
       
        /// <summary>
        /// Solution Example Project Info
        /// </summary>
        public SolutionProjectInfo(ExampleProjectInfo exampleProjectInfo)
        {
            // Copies the display, kit, help-path, visibility and template fields one at a time.
            // ProjectRefs is not copied, so the new item starts with its own empty list.
            ProjectName = exampleProjectInfo.ProjectName;
            ProjectDescription = exampleProjectInfo.ProjectDescription;
            ProjectName = exampleProjectInfo.ProjectName;
            ProjectDeviceSeries16X16ImageUrl = exampleProjectInfo.ProjectDeviceSeries16X16ImageUrl;
            ProjectDeviceSeriesImageUrl = exampleProjectInfo.ProjectDeviceSeriesImageUrl;
            ProjectKitName = exampleProjectInfo.ProjectKitName;
            ProjectKitImage = exampleProjectInfo.ProjectKitImage;
            ProjectKitInfoWebPageUrl = exampleProjectInfo.ProjectKitInfoWebPageUrl;
            ExampleProjectHelpPagePath = exampleProjectInfo.ExampleProjectHelpPagePath;
            ExampleProjectExtensionDir = exampleProjectInfo.ExampleProjectExtensionDir;
            IsVisible = exampleProjectInfo.IsVisible;
            ExampleProjectTemplateConfigurationInfo = exampleProjectInfo.ExampleProjectTemplateConfigurationInfo;
        }
    }
}
