using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Teltarex.Asf_Board.BoardWizard;
using Teltarex.Asf_Board.BoardWizard.Model;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Board;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectData;
using Teltarex.VsIde.AvrStudio.Asf.Service;
using Xunit;

namespace Teltarex.Tests
{
    /// <summary>
    /// The board wizard (003) below its WPF pages: the board queries of its model over the
    /// stand-in ASF content. The project-side queries (ProjectDeviceHasBoards) read the project
    /// through 030's WPF dispatcher and do not run under Mono.
    /// </summary>
    public class BoardTests
    {
        private const string UserBoard = "common.boards.user_board.megaavr";

        /// <summary>The model over the ASF service, which looks the kits up in 010's kit list.</summary>
        private static BoardSelectionModel Model() => new BoardSelectionModel(new AsfService(null));

        [Fact]
        public void BoardsOfADeviceComeFromItsSeriesTemplates()
        {
            var distribution = AsfDataTests.Distribution;
            var board = Assert.Single(Model().GetBoardDataItemsForDevice(distribution, "ATmega328P"));
            Assert.Equal(UserBoard, board.BoardId);
            Assert.Null(board.KitInfo);
            Assert.Empty(Model().GetBoardDataItemsForDevice(distribution, "at32uc3a0512"));

            // A board without kit shows the bundled preview image; no board clears every field.
            var info = BoardWizardHelper.GetExampleProjectInfo(board);
            Assert.Equal("User board template - megaAVR", info.ProjectName);
            Assert.EndsWith("PreviewImage.jpg", info.ProjectDeviceSeriesImageUrl);
            Assert.Equal(string.Empty, BoardWizardHelper.GetExampleProjectInfo(null).ProjectDeviceSeriesImageUrl);
        }

        [Fact]
        public void VendorsStartWithAllAndNoServiceGivesNoBoards()
        {
            ObservableCollection<string> vendors;
            ObservableCollection<BoardDataItem> boards;
            Model().GetBoardTypesAndTemplatesFromDistribution(AsfDataTests.Distribution, out vendors, out boards);
            Assert.Equal(new[] { "All", "User" }, vendors);
            Assert.Equal(new[] { UserBoard }, boards.Select(b => b.BoardId));

            Assert.Empty(new BoardSelectionModel(null).GetBoardDataItems(AsfDataTests.Distribution.BoardProjectTemplates));
        }

        [Fact]
        public void BoardOffersItsDeviceOrEveryDeviceOfItsSeries()
        {
            Assert.NotNull(AsfDataTests.Distribution);
            var model = Model();
            var series = new ProjectTemplateData { Id = "s", Device = "", DeviceSeries = "megaavr" };
            var single = new ProjectTemplateData { Id = "d", Device = "atmega328p", DeviceSeries = "megaavr" };
            var kit = new ProjectTemplateData { Id = "k", Device = "atmega328p", DeviceSeries = "megaavr" };
            kit.AddCategory("Kit", new List<string> { "XPLAINED_A" });

            Assert.Contains("atmega328p", model.GetDeviceFromBoard(new BoardDataItem(series, null, "")));
            Assert.Equal(new[] { "atmega328p" }, model.GetDeviceFromBoard(new BoardDataItem(single, null, "")));
            Assert.Equal("Xplained A", model.GetBoardDataItems(new[] { kit }).Single().KitInfo.KitName);
        }
    }
}
