/*
 * Gathers board and device data for a board selection wizard from the ASF distribution manager,
 * extension manager, example-project presenter and ASF service. Initialize creates the presenter
 * that DeviceFamilyList and GetDevicesByFamily read, so it must run before them. Board templates
 * from a distribution become BoardDataItem objects paired with kit info. From those items a vendor
 * list headed by an "All" entry is built alongside the template list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectData;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Board;
using Asf.Service.Interface;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Interfaces;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;

namespace Teltarex.Asf_Board.BoardWizard.Model
{
    public class BoardSelectionModel
    {
        /// <summary>
        /// Entry placed first in the vendor list, ahead of every real vendor.
        /// </summary>
        private const string BoardVendorAll = "All";
        /// <summary>
        /// Created by Initialize; null until then.
        /// </summary>
        private ExampleProjectTemplateSelectionPresenter<SearchData, ICollection<List<object>>> _exampleProjectPresenter;
        /// <summary>
        /// May be null; GetBoardDataItems then yields no items.
        /// </summary>
        private readonly IAsfServiceEx _asfService;

        public BoardSelectionModel(IAsfServiceEx asfServiceEx)
        {
            _asfService = asfServiceEx;
        }

        public void Initialize()
        {
            _exampleProjectPresenter = new ExampleProjectTemplateSelectionPresenter<SearchData, ICollection<List<object>>>(null);
            _exampleProjectPresenter.Initialize();

        }

        public virtual IEnumerable<AsfDistribution> DistributionList
        {
            get
            {
                // Reverse yields the distributions in the opposite of the manager's order.
                return AsfDistributionManager.Instance.GetDistributions(GlobalNames.AsfContentId).Reverse();
            }
        }


        public virtual IList<string> DeviceFamilyList
        {
            get
            {
                return _exampleProjectPresenter.DeviceFamilyList; 
            }
        }
        
        public virtual IEnumerable<string> GetAllAsfSupportedDevices()
        {
            return AsfExtensionManager.Instance.Devices;
        }

        public virtual IEnumerable<string> GetDeviceFromBoard(BoardDataItem boardDataItem)
        {
            List<string> deviceStringList = new List<string>();
            // A template with no single device stands for its whole device series, so every device
            // in that group is returned; otherwise the list holds just the named device.
            if (String.IsNullOrEmpty(boardDataItem.BoardTemplate.Device))
            {
                string deviceSeries = boardDataItem.BoardTemplate.DeviceSeries;
                return AsfExtensionManager.Instance.DeviceGroups.GetDevicesInGroup(deviceSeries);
            }
            else
            {
                deviceStringList.Add(boardDataItem.BoardTemplate.Device);
                return deviceStringList;
            }
        }
    
        public virtual IEnumerable<string> GetDevicesByFamily(string selectedDeviceFamily)
        {
            List<string> devices = new List<string>();
            string deviceFamily = selectedDeviceFamily;
            // Each subgroup of the family is a device series; their devices are appended in turn,
            // so a device found in several series appears more than once.
            IEnumerable<string> tempStrings = _exampleProjectPresenter.GetSubGroups(deviceFamily);
            foreach (string deviceSeries in tempStrings)
            {
                devices.AddRange(AsfExtensionManager.Instance.DeviceGroups.GetDevicesInGroup(deviceSeries));
            }            
            return devices;
        }

        public void GetBoardTypesAndTemplatesFromDistribution(AsfDistribution distribution,
                                                              out ObservableCollection<string> boardType,
                                                              out ObservableCollection<BoardDataItem> boardTemplate)
        {
          

            // Both outputs are new on every call; the vendor list starts with "All", then holds
            // each vendor once in the order first met, e.g. vendors A, B, A give All, A, B.
            boardType = new ObservableCollection<string>();
            boardTemplate = new ObservableCollection<BoardDataItem>();

            if (!boardType.Contains(BoardVendorAll))
            {
                boardType.Add(BoardVendorAll);
            }
            foreach (var boardDateItem in GetBoardDataItems(distribution.BoardProjectTemplates))
            {
                if (!boardType.Contains(boardDateItem.BoardTemplate.BoardVendor))
                {
                    boardType.Add(boardDateItem.BoardTemplate.BoardVendor);
                }
                // Duplicates are skipped by Contains, which relies on BoardDataItem's equality.
                if (!boardTemplate.Contains(boardDateItem))
                {
                    boardTemplate.Add(boardDateItem);
                }
            }

            
        }

        public ObservableCollection<BoardDataItem> GetBoardDataItems(IEnumerable<ProjectTemplateData> boardTemplateDataCollection)
        {
            var boardDataItems = new ObservableCollection<BoardDataItem>();


            // Without a service no kit info can be fetched, so the result stays empty.
            if (_asfService != null)
            {
                foreach (var boardTemplateData in boardTemplateDataCollection)
                {
                    var kitStrings = boardTemplateData.GetKeyWords("Kit");
                    // Only the first Kit keyword is used; with none, kitString is null.
                    string kitString = kitStrings.FirstOrDefault();


                    var kit = _asfService.GetKitInfo(kitString, boardTemplateData.DeviceSeries);
                    // Each template gives one item, carrying the kit when the service found one
                    // and null otherwise.
                    boardDataItems.Add(kit != null ? new BoardDataItem(boardTemplateData, kit, boardTemplateData.ExtensionId) : new BoardDataItem(boardTemplateData, null, boardTemplateData.ExtensionId));
                }
            }
            return boardDataItems;
        }

        public virtual ObservableCollection<BoardDataItem> GetBoardDataItemsForDevice(AsfDistribution distribution, string device)
        {
            // Narrows the distribution's templates to those for the device, then builds items
            // through GetBoardDataItems.
            return GetBoardDataItems(distribution.GetBoardTemplatesForDevice(device));
        }
    }
}
