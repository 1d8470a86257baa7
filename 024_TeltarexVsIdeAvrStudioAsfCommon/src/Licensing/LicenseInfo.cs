namespace Teltarex.VsIde.AvrStudio.Asf.Common.Licensing
{
	using System.Collections.Generic;
	using Teltarex.VsIde.AvrStudio.Asf.Common.Properties;
	using Teltarex.VsIde.AvrStudio.AsfWizardElements;
	using global::Asf.Service.Interface;

	/// <summary>
	/// Used in the Show License Agreement and License Agreement dialogs. The bool tells
	/// whether or not the user has accepted the license (if displayed in License Agreement).
	/// </summary>
	public class LicenseInfo
	{
		public LicenseInfo(string header, string licenseFilePath, bool acceptStatus = false)
		{
			Header = header;
			LicenceFilePath = licenseFilePath;
			AcceptStatus = acceptStatus;
		}

		public string Header { get; private set; }

		public string LicenceFilePath { get; private set; }

		/// <summary>
		/// Set by the licence window: ticking or clearing the checkbox updates it, and Cancel
		/// clears it for the page being shown.
		/// </summary>
		public bool AcceptStatus { get; internal set; }
	}

	[ExcludeFromCoverage]
	public static class LicenseManager
	{
		/// <summary>
		/// Displays the License Agreement form with agreement and checks if license is accepted
		/// </summary>
		/// <param name="licenseInfoList"></param>
		/// <param name="hostForm"></param>
		/// <returns>
		/// Returns True if license is accepted for all the licenses in the License Info list
		/// Else returns false.
		/// </returns>
		public static bool PromptLicenseAcceptance(IList<LicenseInfo> licenseInfoList, IHostForm hostForm)
		{
			var licenceWindow = new ShowLicenseWindowwithAgreement(licenseInfoList);
			// Without a host window the dialog has no owner and is centred on the screen instead.
			if (hostForm != null && hostForm.Window != null)
			{
				licenceWindow.Owner = hostForm.Window;
				licenceWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
			}
			else
			{
				licenceWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
			}

			// Blocks until the dialog closes, so the statuses read below are final.
			licenceWindow.ShowModal();

			// True only when every entry is accepted; an empty list therefore yields true.
			return licenceWindow.IsLicenseAccepted();
		}

		/// <summary>
		/// Displays the Show License Agreement form with no agreement
		/// </summary>
		/// <param name="licenseInfoList"></param>
		/// <param name="hostForm"></param>
		public static void ShowLicenseAcceptance(IList<LicenseInfo> licenseInfoList, IHostForm hostForm)
		{
			var licenceWindow = new ShowLicenseWindow(licenseInfoList);
			if (hostForm != null && hostForm.Window != null)
			{
				licenceWindow.Owner = hostForm.Window;
				licenceWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
			}
			else
			{
				licenceWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
			}

			licenceWindow.ShowModal();
		}
	}
}
