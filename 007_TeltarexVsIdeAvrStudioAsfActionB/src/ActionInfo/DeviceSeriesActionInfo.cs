namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo
{
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;

    /// <summary>
    /// Defines Actioninfo to set the device series and devices.
    /// </summary>
    public class DeviceSeriesActionInfo : PropertySetterActionInfo
    {
        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the device series. For example UC3A3, UC3A0, ATXMEGA128A1 etc..
        /// </summary>
        public string DeviceSeries { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the device name. For example AT32Megga.
        /// </summary>
        public string Device { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        ///  Gets the DeviceSeriesActionExecutor
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors.IModuleActionExecutor ActionExecutor
        {
            // The executor is resolved from the current provider on every call. It needs a
            // provider to be set first.
            get { return AppBuilderContext.CurrentProvider.ActionExecutors.GetDeviceSeriesActionExecutor(this); }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the action description
        /// </summary>
        public override string ActionDescription
        {
            get
            {
                // This override replaces the generic property-setter description with a fixed text
                // for the device series.
                return "Setting the device Series Project Property";
            }
        }
    }
}
