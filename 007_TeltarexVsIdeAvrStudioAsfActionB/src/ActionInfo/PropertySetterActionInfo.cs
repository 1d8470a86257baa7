namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo
{
    using System;
    using System.Collections.Generic;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;

    /// <summary>
    /// Defines an action info class that for setting project properties.
    /// </summary>
    public class PropertySetterActionInfo : ModuleActionInfo
    {
        /// <summary>
        /// Defines Property Setter Action Info.
        /// </summary>
        public PropertySetterActionInfo()
        {
            // Properties apply to every configuration unless the caller narrows
            // ProjectConfiguration after construction.
            ProjectConfiguration = ProjectConfiguration.All;
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the ProjectConfiguration of properties to be set
        /// </summary>
        public ProjectConfiguration ProjectConfiguration { get; set; }

        /// <summary>
        /// Gets the SettableProperties which is the map of the property to value that is to be set.
        /// </summary>
        public Dictionary<string, string> SettableProperties
        {
            get
            {
                // The live dictionary is returned, not a copy, so callers can change the pending
                // settings directly.
                return this.mapPropertyToValue;
            }
        }

        /// <summary>
        /// Gets the SettableListProperties which is the map of the property to values that is to be set as a list.
        /// </summary>
        public Dictionary<string, IList<string>> SettableListProperties
        {
            get
            {
                return this.mapPropertyToValueList;
            }
        }

        /// <summary>
        /// Sets a property that is to set
        /// </summary>
        /// <param name="property">Property name</param>
        /// <param name="value">Value to set</param>
        public void SetProperty(string property, string value)
        {
            // Setting the same property again replaces the earlier value. The last call wins.
            this.mapPropertyToValue[property] = value;
        }

        /// <summary>
        /// Sets a property that is to set
        /// </summary>
        /// <param name="property">Property name</param>
        /// <param name="valueList">Values to set</param>
        public void SetProperty(string property, IList<string> valueList)
        {
            // Scalar values and list values are kept in separate maps, so one property name can
            // appear in both. The stored list is kept by reference, not copied.
            this.mapPropertyToValueList[property] = valueList;
        }

        /// <summary>
        /// Gets the action executor which is the PropertySetterActionExecutor.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors.IModuleActionExecutor ActionExecutor
        {
            // Subclasses such as DeviceSeriesActionInfo override this with their own executor.
            get { return AppBuilderContext.CurrentProvider.ActionExecutors.GetPropertySetterActionExecutor(this); }
        }

        /// <summary>
        /// Gets the action description
        /// </summary>
        public override string ActionDescription
        {
            get
            {
                return "Setting Project Properties";
            }
        }

        /// <summary>
        /// Stores all the property to Value maps.
        /// </summary>
        protected Dictionary<string, string> mapPropertyToValue = new Dictionary<string, string>();
        
        /// <summary>
        /// Dictionary of Property as string mapped to ValueList of Property.
        /// </summary>
        protected Dictionary<string, IList<string>> mapPropertyToValueList = new Dictionary<string, IList<string>>();
    }
}
