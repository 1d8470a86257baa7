/*
 * Turns a selected board into the ExampleProjectInfo shown on the board info tab, with empty
 * fields when no board is selected.
 */
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Board;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection;
using System.Windows.Controls;
using System.Windows;

namespace Teltarex.Asf_Board.BoardWizard
{
    public class BoardWizardHelper
    {
        /// <summary>
        /// This is a WPF pack URI format for an image resource in the Asf.Navigator assembly, where
        /// {0} takes the file name.
        /// </summary>
        const string KitImageUrlFormat = "pack://application:,,,/Asf.Navigator;component/Resources/{0}";
        const string DefaultKitImageFileName = "PreviewImage.jpg";

        /// <summary>
        /// When a board is given, caption, description and help links always come from its
        /// template, and kit fields come from KitInfo when it is present.
        /// </summary>
        public static ExampleProjectInfo GetExampleProjectInfo(BoardDataItem selectedBoard)
        {
            ExampleProjectInfo exampleProjectInfo = new ExampleProjectInfo();
            if (selectedBoard != null)
            {
                exampleProjectInfo.ProjectName = selectedBoard.BoardTemplate.Caption;
                exampleProjectInfo.ProjectDescription = selectedBoard.BoardTemplate.Description;
                exampleProjectInfo.ExampleProjectHelpPageUrl = selectedBoard.BoardTemplate.HelpUrl;
                exampleProjectInfo.ExampleProjectHelpPagePath = selectedBoard.BoardTemplate.HelpPath;
                if (selectedBoard.KitInfo != null)
                {
                    exampleProjectInfo.ProjectKitName = selectedBoard.KitInfo.KitName;
                    exampleProjectInfo.ProjectKitImage = selectedBoard.KitInfo.KitImageUrl;
                    exampleProjectInfo.ProjectKitInfoWebPageUrl = selectedBoard.KitInfo.KitInfoWebPageUrl;
                    exampleProjectInfo.ProjectKitBuyKitWebPageUrl = selectedBoard.KitInfo.BuyKitWebPageUrl;
                    exampleProjectInfo.ProjectDeviceSeriesImageUrl = selectedBoard.KitInfo.DeviceSeriesImageUrl;
                }
                else
                {
                    exampleProjectInfo.ProjectDeviceSeriesImageUrl = string.Format(KitImageUrlFormat, DefaultKitImageFileName);
                }
            }
            else
            {
                // A null board gives an empty string in every field, so bindings show blanks
                // instead of leftover text.
                exampleProjectInfo.ProjectName = string.Empty;
                exampleProjectInfo.ProjectDescription = string.Empty;
                exampleProjectInfo.ExampleProjectHelpPageUrl = string.Empty;
                exampleProjectInfo.ExampleProjectHelpPagePath = string.Empty;
                exampleProjectInfo.ProjectKitName = string.Empty;
                exampleProjectInfo.ProjectKitImage = string.Empty;
                exampleProjectInfo.ProjectKitInfoWebPageUrl = string.Empty;
                exampleProjectInfo.ProjectKitBuyKitWebPageUrl = string.Empty;
                exampleProjectInfo.ProjectDeviceSeriesImageUrl = string.Empty;
            }
            return exampleProjectInfo;
        }
    }
}
