/*
 * Warns before fuse changes that can lock a device out of programming or debugging. CheckFuses
 * matches the names of changed register fields against ScaryFuses, keeping entries whose
 * IsProblematic predicate holds for the device given at construction. Any match brings up a modal
 * warning dialog that decides the result; with no match it returns true without asking.
 */
namespace Teltarex.VsIde.AvrStudio.Debugging.Programming
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Teltarex.Programming;
	using Teltarex.Studio.Services.Device;

	public class FuseChecker
	{
		private IDevice device;

		public FuseChecker(IDevice device)
		{
			this.device = device;
		}

		public class FuseInfo
		{
			public string Name { get; set; }

			public string Reason { get; set; }

			/// <summary>
			/// By default the fuse is flagged on every device.
			/// </summary>
			public Predicate<IDevice> IsProblematic { get; set; } = (device) => true;
		}

		/// <summary>
		/// Entries are matched by name only. RSTPINCFG is the only entry with its own predicate and
		/// is flagged only when the device reports the HighVoltageActivationForUPDI feature.
		/// </summary>
		public readonly List<FuseInfo> ScaryFuses = new List<FuseInfo>
		{ 
			new FuseInfo
			{
				Name = "RSTDISBL",
				Reason = "Setting the reset disable fuse will cause JTAG and ISP programming to stop working. Can only be unset with high-voltage programming."
			},
			new FuseInfo
			{
				Name = "SPIEN",
				Reason = "Disabling SPIEN will cause ISP to no longer function."
			},
			new FuseInfo
			{
				Name = "JTAGEN",
				Reason = "Disabling JTAGEN will cause JTAG to no longer function."
			},
			new FuseInfo
			{
				Name = "DWEN",
				Reason = "Setting DWEN will cause the device to enter debugWire mode. This should be handled by Fabrikam IDE by starting a debug session using debugWire. Setting this fuse will cause further programming to stop working."
			},
			new FuseInfo
			{
				Name = "SUT_CKSEL",
				Reason = "Changing the clock selection may cause the device to stop working. This will happen if you have chosen a clock source that is not available, or a clock source that does not fulfill the parameters chosen."
			},
			new FuseInfo
			{
				Name = "RSTPINCFG",
				Reason = "Changing the RSTPINCFG can disable the UPDI pin. Only debuggers with high voltage activation functionality can restore UPDI functionality if UPDI is disabled.",
				IsProblematic = (device) => device.HasFeature(FeatureTypes.HighVoltageActivationForUPDI)
			},
			new FuseInfo
			{
				Name = "UPDIPINCFG",
				Reason = "Changing the UPDIPINCFG can disable the UPDI pin. Only debuggers with high voltage activation functionality can restore UPDI functionality if UPDI is disabled."
			},
			new FuseInfo
			{
				Name = "LVL",
				Reason = "Setting the Brownout level greater than the operating voltage will cause UPDI to no longer function. Recommend to set the level at least 10% below the operating voltage."
			}
		};

		/// <summary>
		/// The ref flag goes in as the dialog's initial state and comes back as the inverse of its
		/// don't-show choice.
		/// </summary>
		public bool CheckFuses(IEnumerable<GuiRegisterValueField> changedFuses, ref bool showWarnings)
		{
			// Materialized once, so the device predicates run a single time and one list feeds
			// both the emptiness test and the dialog.
			var fusesIntersection = this.GetFuseIntersection(changedFuses).ToList();
			if(!fusesIntersection.Any())
			{
				return true;
			}

			var dialog = new FuseWarningDialog(fusesIntersection, showWarnings);
			dialog.ShowModal();
			showWarnings = !dialog.DontShowWarnings;
			return dialog.Continue;
		}

		private IEnumerable<FuseInfo> GetFuseIntersection(IEnumerable<GuiRegisterValueField> changedFuses)
		{
			// Pairs every changed field with every warning entry, so a warning appears once per
			// matching field and follows the order of the changed fields.
			return changedFuses
				.SelectMany(changed => this.ScaryFuses, (changed, scary) => new { changed, scary })
				.Where(a => FuseNameMatches(a.changed, a.scary) && a.scary.IsProblematic(this.device))
				.Select(a => a.scary);
		}

		private static bool FuseNameMatches(GuiRegisterValueField changed, FuseInfo scary)
		{
			// Case-insensitive, so a field named "rstdisbl" still matches RSTDISBL.
			return changed.ValueName.Equals(scary.Name, StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
