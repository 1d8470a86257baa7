/*
 * Static relay: RaiseModuleEventChanged passes its sender and args to every ModuleChanged
 * subscriber, doing nothing when none exist.
 */
using System;
using Asf.Service.Interface.Events;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator
{
	public class ModuleEvent
	{
		// Create the event
		public static event EventHandler<ModuleEventArgs> ModuleChanged;

		public static void RaiseModuleEventChanged(object sender, ModuleEventArgs args)
		{
			if (ModuleChanged != null)
			{
				ModuleChanged(sender, args);
			}
		}
	}
}
