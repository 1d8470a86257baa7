/*
 * Shown after packaging, this window displays the package's output path and lets the user copy it,
 * open it through the shell, or dismiss it. Every closing path goes through SaveAndClose. When the
 * "don't show again" box is ticked, SaveAndClose turns off the XDK ShowXDKOutputDirectoryPath
 * setting and persists it.
 */
using System;
using System.Diagnostics;
using Asf.Service.Interface;
using EnvDTE;
using Fdk.DataProvider.ProjectSettingsSaver;
using Microsoft.VisualStudio.Shell;

namespace Fdk.Ui.ExtensionManifestWindow.View
{
	[ExcludeFromCoverage]
	public partial class FdkPackageCompleteInfo
	{
		private readonly DTE _dte;

		public FdkPackageCompleteInfo(string vsixOutputPath)
		{
			InitializeComponent();
			OutputPath = vsixOutputPath;
			_dte = Package.GetGlobalService(typeof(DTE)) as DTE;
			UpdateVsixPath();
		}

		public string OutputPath { get; private set; }

		/// <summary>Whether the dialog with the package's path is to be shown (the XDK setting).</summary>
		public bool IsPackageCompleteInfo { get { return XdkSettingsContext.ShowXDKOutputDirectoryPath; } }
		
		private void UpdateVsixPath()
		{
			InfoText.Text = OutputPath;
		}

		private void BtnOkClick(object sender, System.Windows.RoutedEventArgs e)
		{
			SaveAndClose();
		}

		private void BtnClipBoardClick(object sender, System.Windows.RoutedEventArgs e)
		{
			System.Windows.Clipboard.SetText(OutputPath);
		}

		private void BtnInstallClick(object sender, System.Windows.RoutedEventArgs e)
		{
			// Process.Start hands the path to the operating system, which opens it with the
			// application associated with its file type.
			System.Diagnostics.Process.Start(OutputPath);
			SaveAndClose();
		}

		private void Hyperlink_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			System.Diagnostics.Process.Start(OutputPath);
			SaveAndClose();
		}

		private void SaveAndClose()
		{
			try
			{
				// IsChecked is a nullable bool, so this comparison treats an indeterminate (null)
				// state as unchecked.
				if (chkBoxDontShowAgain.IsChecked == true)
				{
					SaveXdkSettings(false);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// Close sits in finally, so the window closes even when saving the setting throws.
				Close();
			}
		}

		private static void SaveXdkSettings(bool value)
		{
			try
			{
				IXdkSettingsSaver _xdkSettingsSaver = XdkSettingsContext.XdkSettingsSaver;
				if (_xdkSettingsSaver != null)
				{
					XdkSettingsContext.ShowXDKOutputDirectoryPath = value;
					_xdkSettingsSaver.SaveXdkSettingShowXDKOutputDirectoryPath();
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
