/*
 * Reads and changes a debug kit's mode (automatic, mass storage or data gateway) by sending text
 * commands through the tool context. The constructor connects, sends get_mbed_info, parses the
 * JSON reply into a numeric id, an mbed id string, the mode and a persistence flag, and sets Valid
 * only when the whole read succeeds. SwitchMode rereads when Valid is false and sends
 * set_mbed_kit_state only when the mode differs and the tool is on the USB list; sending clears
 * Valid so the next switch reads the state again. The lookup address and flash architecture are
 * derived from the ids read.
 */
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Services.TargetService.TCF.Protocol;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace Teltarex.VsIde.AvrStudio.Services.TargetService {
	public class KitModeProperties{
		public enum KitFlashArchitecture
		{
			Unknown = 0,
			CortexM0P = 1,
		}
		
		public enum KitMode {
			[Description("Automatic kit mode selection during boot (use persisted setting)")]
			Auto = 0,
			[Description("This enables drag and drop programming through the file system, in addition to normal debug.")]
			MassStorage =  1,
			[Description("This enables the Teltarex Data Gateway Interface, which is used by the Data Visualizer and other data streaming programs.")]
			DGI = 2
		}

		
	
		public KitModeProperties(ToolSDK t, Func<IKnownTool> c) {
			Tool = t;
			this.KnownTool = c;
            Valid = false;
			ReadAndParseProperties();
		}
		public ToolSDK Tool{ get; set; }

		public Func<IKnownTool> KnownTool { get; private set; }

		public long TeltarexId { get; private set; }
		public string MbedId { get; private set; }
		public KitMode Mode { get; private set; }
		public bool Persistent { get; private set; }
		public bool Valid { get; private set; }


		public Uri MBedKitUri => GetMbedUri(MbedId);	//Pointing to a page at ARM that shows this debugkits official hostname

	
		public Uri GetMbedUri(string mbedId)
		{
			// Return null if there are no mbed id
			if (string.IsNullOrWhiteSpace(mbedId))
				return null;

			// Ids of all zeros or all Fs, in either letter case, count as no id.
			if (mbedId.Equals("0000", StringComparison.InvariantCultureIgnoreCase)
			 || mbedId.Equals("ffff", StringComparison.InvariantCultureIgnoreCase))
				return null;

			// ARMs service supports:
			//   http://mbed.org/device/?code=BBBBNNNNBBBBNNNNBBBBNNNNBBBBNNNNNNNN
			string url = "http://mbed.org/device/?code=";
			string prefix = "0101";
			string NoOne = "FFFFFFFF";
			string NoHost = "FFFFFFFF";
			// The id is followed by a fixed prefix and two all-F fields to form the code parameter
			// of the lookup address.
			string suffix = string.Format("{0}{1}{2}{3}", mbedId, prefix, NoOne, NoHost);
			return new Uri(url + suffix);
		}

		public KitFlashArchitecture FlashArchitecture => GetFlashArchitecture(TeltarexId);
		private KitFlashArchitecture GetFlashArchitecture(long teltarexId) {
			// Bits 8 to 15 of the id select the architecture; for example 0x0100 gives 1,
			// CortexM0P, while 0x2101 gives 0x21, Unknown.
			long flashArchByte = ((teltarexId & 0x0000FF00) >> 8);
			switch (flashArchByte) {
				case 0x0001:
					return KitFlashArchitecture.CortexM0P;
			}

			return KitFlashArchitecture.Unknown;
		}

		/// <summary>
		/// Returns false with status left null when the mode already matches or CanSwitchMode is
		/// false; true means the command was sent, whatever its status.
		/// </summary>
		public bool SwitchMode(KitMode newMode, bool persist, out IStatus status) {
			status = null;
			if (!Valid)
				ReadAndParseProperties();
			if (Mode == newMode) return false;

			if (!CanSwitchMode)
				return false;

			SwitchModeAction(newMode, persist, out status);
			return true;
		}

		public bool SwithcMode(KitMode newMode, bool persist) {
			IStatus status;
			return SwitchMode(newMode, persist, out status);
		}

		public bool CanSwitchMode {
			get {
				return KnownTool().IsOnUsbList;
			}
		}

		public void SwitchModeAction(KitMode newMode, bool persist, out IStatus status) {
			Valid = false;
			Tool.ConnectWithStatus(out status);
			if (!status.IsOk()) {
				Tool.Disconnect();
				return;
			}
			// For example MassStorage with persist set sends "set_mbed_kit_state mode=1
			// persist=1"; the connect status is replaced by the command's own.
			string prop = KnownTool().ToolContext.GenericStringCommand(string.Format("set_mbed_kit_state mode={0} persist={1}",(int)newMode, persist ? 1 : 0), out status);
			Tool.Disconnect();
		}

		public bool SwitchModeAction(KitMode newMode, bool persist) {
			IStatus status;
			SwitchModeAction(newMode, persist, out status);
			return status.IsOk();
		}

		private	void ReadAndParseProperties() {
			try {
				Tool.Connect();				
				IStatus status;
				var prop = KnownTool().ToolContext.GenericStringCommand("get_mbed_info", out status);
				if (prop == null) return;
				// A NUL character is appended before encoding, so the bytes given to the parser
				// end in zero.
				prop += "\0";
				var data = JSON.ParseSequence(Encoding.Default.GetBytes(prop))[0] as Dictionary<string, Object>;
				if (data == null)
					return;
				foreach (var entry in data)
					Set(entry.Key, (long)entry.Value);

				Valid = true;
			} catch (Exception) {
				Valid = false;
			} finally {
				// Runs on every exit from the try, including the early returns.
				Tool.Disconnect();
			}
		}

		bool Set(string field, long value) {
			switch (field) {
				case "teltarex_id":
					TeltarexId = value;
					return true;
				case "mbed_id":
					// The cast to uint keeps only the low 32 bits of the reported value.
					MbedId = ParseMbedId((uint)value);
					return true;
				case "mbed_mode":
					Mode = ParseMbedMode(value);
					return true;
				case "mbed_mode_persistent":
					Persistent = ParseMbedPersistentMode(value);
					return true;
			}
			return false;
		}

		private static KitMode ParseMbedMode(long value)
		{
			switch (value) {
				case 0: return KitMode.Auto;
				case 1: return KitMode.MassStorage;
				case 2: return KitMode.DGI;
			}
			// Unrecognised values fall back to Auto.
			return KitMode.Auto;
		}

		private static string ParseMbedId(uint value) {
			// All-zero and all-one values mean no id and give an empty string, which GetMbedUri
			// turns into a null address.
			if (value == 0xffffffff || value == 0x00000000)
				return String.Empty;

			byte[] arr = BitConverter.GetBytes(value);

			// Reversing on little-endian hardware puts the most significant byte first, so the
			// four bytes become four characters in high-to-low order.
			if (BitConverter.IsLittleEndian)
				Array.Reverse(arr);

			return Encoding.Default.GetString(arr);
		}
		private static bool ParseMbedPersistentMode(long value) {
			return value != 0;
		}

		/// <summary>
		/// Each overload matches "edbg" anywhere in the name, ignoring case through ToLower.
		/// </summary>
		public static bool ProbablySupportsMbed(TCF.Services.IToolContext ctx) { return ctx.GetName().ToLower().Contains("edbg"); }
		public static bool ProbablySupportsMbed(ToolSDK sdk) { return sdk.GetName().ToLower().Contains("edbg"); }
		public static bool ProbablySupportsMbed(string name) { return name.ToLower().Contains("edbg"); }
	}
}
