using System.Windows;

namespace Teltarex.VsIde.AvrStudio.Project.AvrProjectWizards.DeviceSelection
{
    /// <summary>
    /// Panel that shows a DeviceInfo; the memory sizes only when ShowDetailedInfo is set.
    /// </summary>
    public partial class DeviceInfoControl
    {
        public DeviceInfoControl()
        {
            InitializeComponent();
        }

        public bool ShowDetailedInfo
        {
            get { return detailsPanel.Visibility == Visibility.Visible; }
            set { detailsPanel.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public void LoadDeviceInformation(DeviceInfo deviceInfo)
        {
            DataContext = deviceInfo;
        }
    }
}
