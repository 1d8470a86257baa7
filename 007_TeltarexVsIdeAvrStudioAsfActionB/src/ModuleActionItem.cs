using System;
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.Properties;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase
{
    /// <scope>Public</scope>
    /// <summary>
    /// Defines Module Action Item to remove/add or change actions
    /// </summary>
    public  class ModuleActionItem
    {
		/// <scope>Public</scope>
        /// <summary>
        /// Constructor for initializing the moduleID, actiontype, and the config value
        /// </summary>
        public ModuleActionItem(string moduleId, string contentId, ModuleSelectionActionType actiontype = ModuleSelectionActionType.Remove)
        {
            this.ModuleId = moduleId;
            this.ActionType = actiontype;
            // Starts with no config value until the caller sets ConfigValue.
            this.ConfigValue = null;
            // ModuleId and ContentId can only be set here, so they stay fixed for the item's
            // lifetime. Only ActionType and ConfigValue can change later.
            this.ContentId = contentId;
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the moduleId of the module.
        /// </summary>
        public string ModuleId { get; private set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the action type of the module.
        /// </summary>
        public ModuleSelectionActionType ActionType { get; set; }
		
		/// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the Configvalue
        /// </summary>
        public string ConfigValue { get; set; }
        
        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the contentId of the module
        /// </summary>
        public string ContentId {get; private set;}
    }
}
