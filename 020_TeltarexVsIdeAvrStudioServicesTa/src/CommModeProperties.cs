/*
 * Reads and changes a debug tool's communication mode by sending text commands through the tool
 * context. The constructor connects, sends get_comm_info, parses the JSON reply into the mode and
 * two ids, and sets Valid only when the whole read succeeds. SwitchMode rereads when Valid is
 * false, skips the command when the mode already matches, and otherwise sends set_comm_state,
 * which clears Valid so the next switch reads the state again.
 */
using System;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Services.TargetService.TCF.Protocol;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;

namespace Teltarex.VsIde.AvrStudio.Services.TargetService {
	public class CommModeProperties{
		public enum CommMode {
			[Description("PIC mode is used for PIC devices in MPLAB X.")]
			PIC =  0,
			[Description("AVR mode is used for AVR and SAM devices in Studio and MPLAB X.")]
			AVR = 1
			
		}

		public CommModeProperties(ToolSDK t, Func<IKnownTool> c) {
			Tool = t;
			this.KnownTool = c;
            Valid = false;
			ReadAndParseProperties();
		}
		
		public CommModeProperties.CommMode ModeComm { get; private set; }
		public long MchpId { get; private set; }
		public long  ProdId { get; private set; }
		public ToolSDK Tool { get; private set; }
		public Func<IKnownTool> KnownTool { get; private set; }
		public bool Valid { get; private set; }
		public Uri ProdUri => GetProdUri();


		public Uri GetProdUri() {
			var webPage = Tool?.GetToolInfo()?.WebPage;
			// Null when the tool, its info or its web page is missing.
			return webPage == null ? null : new Uri(webPage);
		}


		public bool SwitchMode(CommMode newMode, out IStatus status) {
			status = null;
			if (!Valid)
				ReadAndParseProperties();
			// Returns false with status left null when no command is needed; true means the
			// command was sent, whatever its status.
			if (ModeComm == newMode) return false;

			SwitchModeAction(newMode, out status);
			return true;
		}

		public bool SwitchMode(CommMode newMode) {
			IStatus status;
			return SwitchMode(newMode, out status);
		}

		public void SwitchModeAction(CommMode newMode, out IStatus status) {
			Valid = false;
			Tool.ConnectWithStatus(out status);
			if (!status.IsOk()) {
				Tool.Disconnect();
				return;
			}
			// The connect status is replaced by the command's own status; for example AVR is sent
			// as mode=1.
			string comm = KnownTool().ToolContext.GenericStringCommand(string.Format("set_comm_state mode={0}",(int)newMode), out status);
			Tool.Disconnect();
		
		}

		public bool SwitchModeAction(CommMode newMode, bool persist) {
			IStatus status;
			SwitchModeAction(newMode, out status);
			return status.IsOk();
		}

		private	void ReadAndParseProperties() {
			try {
				Tool.Connect();				
				IStatus status;
				var prop = KnownTool().ToolContext.GenericStringCommand("get_comm_info", out status);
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
				case "mchp_id":
					MchpId = value;
					return true;
				case "prod_id":
					ProdId = value;
					return true;
				case "comm_mode":
					ModeComm = ParseCommMode(value);
					return true;
				default:
					return false;
			}
		}

		private static CommMode ParseCommMode(long value) {
			switch (value) {
				case 0:
					return CommMode.PIC;
				case 1:
					return CommMode.AVR;
			}
			// Any number other than 0 or 1 falls back to AVR.
			return CommMode.AVR;
		}
	}
}
