namespace Teltarex.VsIde.AvrStudio.Asf.Common.Licensing
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using Microsoft.VisualStudio.PlatformUI;
	using global::Asf.Service.Interface;

	/// <summary>
	/// Base class to support Licensing window
	/// </summary>
	[ExcludeFromCoverage]
	public partial class LicenseWindow : DialogWindow, INotifyPropertyChanged
	{
		protected int _currentWizardPage;
		private bool _acceptStatus = true;
		private string _pageTitle = string.Empty;

		protected IList<LicenseInfo> LicenseInfoList { get; set; }

		/// <summary>
		/// Sets the LicenseInfoList and graphically sets up the wizard style license
		/// window that's built in Visual Studio. Also sets up the text box to display the license text
		/// </summary>
		/// <param name="licenseInfoList">A <see cref="IList{LicenseInfo}"/>description.</param>
		public LicenseWindow(IList<LicenseInfo> licenseInfoList)
		{
			// Set before InitializeComponent so the PageTitle binding in the XAML resolves against
			// this window.
			DataContext = this;
			InitializeComponent();

			LicenseInfoList = licenseInfoList;
			_currentWizardPage = 0;

			buttonBack.IsEnabled = false;
			// Next stays disabled until the current licence is accepted.
			buttonNext.IsEnabled = false;
			
			// The panel must hold exactly one display element; ReplaceCurrentDisplayElement swaps
			// the child at index 0.
			LicenseContentPanel.Children.Remove(browserLicenseFile);
			if (LicenseInfoList.Count > 0)
			{
				RefreshLicenseWizard();
			}
		}

		/// <summary>
		/// Checks to see if the license offers were accepted
		/// </summary>
		public bool IsLicenseAccepted()
		{
			// Counts accepted entries against the total, so an empty list reports accepted.
			return LicenseInfoList.Where(licenseInfo => licenseInfo.AcceptStatus).Count() == LicenseInfoList.Count;
		}

		public bool AcceptStatus
		{
			get
			{
				return _acceptStatus;
			}
			set
			{
				_acceptStatus = value;
				OnPropertyChanged("AcceptStatus");
			}
		}

		public string PageTitle
		{
			get
			{
				return _pageTitle;
			}
			set
			{
				_pageTitle = value;
				OnPropertyChanged("PageTitle");
			}
		}

		/// <summary>
		/// Tells whether the license is on the last page
		/// </summary>
		private bool IsLastPage
		{
			get
			{
				return (LicenseInfoList.Count == _currentWizardPage + 1);
			}
		}

		/// <summary>
		/// Tells whether the License window is on the first page
		/// </summary>
		private bool IsFirstPage
		{
			get
			{
				return (_currentWizardPage == 0);
			}
		}

		/// <summary>
		/// A function that will update the page count text and the current license header
		/// </summary>
		protected virtual void SetPageTitle()
		{
			// Page number is 1-based: on the second of three licences the arguments are 2 and 3.
			PageTitle = string.Format(Properties.Resources.LicenseAgreementHeader, _currentWizardPage + 1, LicenseInfoList.Count);
			if (string.IsNullOrEmpty(LicenseInfoList[_currentWizardPage].Header))
			{
				textBlockLicensedOptionInfo.Text = Properties.Resources.LicenseAgreementForComponentWithNameMissing;
			}
			else
			{
				// Each comma becomes a line break, so a comma-separated list of names shows one
				// per line.
				string header = LicenseInfoList[_currentWizardPage].Header.Replace(',', '\r');
				textBlockLicensedOptionInfo.Text = string.Format(Properties.Resources.LicenseAgreementForComponent, header);
			}
		}

		/// <summary>
		/// This function will refresh the License Window based on the current page it is looking at
		/// in the LicenseInfoList.
		/// </summary>
		protected void RefreshLicenseWizard()
		{
			SetPageTitle();
			/* Work out whether each license is html (uses a web browser control) 
			 * or just normal text (uses a textbox)
			 */
			string ext = Path.GetExtension(LicenseInfoList[_currentWizardPage].LicenceFilePath);
			// Extension match ignores case; .htm and .html go to the browser, every other file is
			// read as plain text.
			if (string.Compare(ext, ".htm", true) == 0 ||
				string.Compare(ext, ".html", true) == 0)
			{
				ReplaceCurrentDisplayElement(browserLicenseFile);
				browserLicenseFile.Navigate(LicenseInfoList[_currentWizardPage].LicenceFilePath);
			}
			else
			{
				ReplaceCurrentDisplayElement(textLicenseFile);
				using (StreamReader sr = new StreamReader(LicenseInfoList[_currentWizardPage].LicenceFilePath))
				{
					string licenseText = sr.ReadToEnd();
					textLicenseFile.Text = licenseText;
					//Scroll to the start of the license text.
					textLicenseFile.ScrollToHome();
				}
				
			}

			// change the button text and states.
			buttonNext.Content = (IsLastPage) ? "_Finish" : "_Next";
			buttonBack.IsEnabled = (IsFirstPage) ? false : true;
			
			// Restores the page's earlier choice when moving back or forward, and ties Next to it.
			checkBoxLicenseAgreement.IsChecked = buttonNext.IsEnabled = LicenseInfoList[_currentWizardPage].AcceptStatus;
		}

		/// <summary>
		/// Replaces the current display element with a given UI element. Removes the original
		/// element checking for the UI element type
		/// </summary>
		private void ReplaceCurrentDisplayElement(FrameworkElement elementToReplaceWith)
		{
			// Only swaps when the wanted element is not already the shown one, keeping the panel
			// at one child.
			if (!LicenseContentPanel.Children.Contains(elementToReplaceWith) &&
				LicenseContentPanel.Children.Count > 0)
			{
				LicenseContentPanel.Children.RemoveAt(0);
				LicenseContentPanel.Children.Add(elementToReplaceWith);
			}
		}

		private void buttonNext_Click(object sender, RoutedEventArgs e)
		{
			// On the last page this moves one past the end, which closes the dialog.
			++_currentWizardPage;

			// if not at last page load next page
			if (LicenseInfoList.Count > _currentWizardPage)
			{
				RefreshLicenseWizard();
			}

			else
			{
				// close the license dialog - all the pages have been viewed
				Close();
			}
		}

		private void buttonBack_Click(object sender, RoutedEventArgs e)
		{
			// Back is disabled on the first page, so the index never goes below zero.
			--_currentWizardPage;
			RefreshLicenseWizard();
		}

		private void buttonCancel_Click(object sender, RoutedEventArgs e)
		{
			// Clearing just the current page is enough to make IsLicenseAccepted return false.
			LicenseInfoList[_currentWizardPage].AcceptStatus = false;
			Close();
		}

		private void checkBox_Click(object sender, RoutedEventArgs e)
		{
			bool acceptStatus;
			LicenseInfo licenInfo = LicenseInfoList[_currentWizardPage];
			bool checkStatus;

			// An indeterminate (null) state counts as not accepted.
			acceptStatus = checkBoxLicenseAgreement.IsChecked ?? false;
			checkStatus = acceptStatus;
			buttonNext.IsEnabled = checkStatus;
			licenInfo.AcceptStatus = acceptStatus;

		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}

	/// <summary>
	/// The License Window that displays the license text for each license in the info list and
	/// has agreement check box.
	/// </summary>
	[ExcludeFromCoverage]
	public class ShowLicenseWindowwithAgreement : LicenseWindow
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ShowLicenseWindowwithAgreement" /> class.
		/// </summary>
		/// <param name="licenseInfoList">
		/// The license info list.
		/// </param>
		public ShowLicenseWindowwithAgreement(IList<LicenseInfo> licenseInfoList)
			: base(licenseInfoList)
		{ }
	}

	/// <summary>
	/// The License Window that displays the license text for each license in the info list and
	/// has no agreement check box.
	/// </summary>
	[ExcludeFromCoverage]
	public class ShowLicenseWindow : LicenseWindow
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ShowLicenseWindow" /> class.
		/// </summary>
		/// <param name="licenseInfoList">
		/// The license info list.
		/// </param>
		public ShowLicenseWindow(IList<LicenseInfo> licenseInfoList)
			: base(licenseInfoList)
		{
			// Runs after the base constructor, replacing the title it set; reads index 0, so the
			// list needs at least one entry.
			ChangeControlsVisibility();
		}

		/// <summary>
		/// Change the visibility of the controls as per the requirements of this window.
		/// </summary>
		public void ChangeControlsVisibility()
		{
			this.PageTitle = string.Format(Properties.Resources.ShowLicenseAgreementForComponent,
					LicenseInfoList[_currentWizardPage].Header);
		}


		/// <summary>
		/// A function that will update the page count text and the current license header
		/// </summary>
		protected override void SetPageTitle()
		{
			// Called from the base constructor, so it must not rely on anything this class's
			// constructor sets.
			this.PageTitle = string.Format(Properties.Resources.LicenseAgreementHeader, _currentWizardPage + 1, LicenseInfoList.Count);
			if (string.IsNullOrEmpty(LicenseInfoList[_currentWizardPage].Header))
			{
				textBlockLicensedOptionInfo.Text = Properties.Resources.LicenseAgreementForComponentWithNameMissing;
			}
			else
			{
				string header = LicenseInfoList[_currentWizardPage].Header.Replace(',', '\r');
				textBlockLicensedOptionInfo.Text = string.Format(Properties.Resources.ShowLicenseAgreementForComponent, header);
			}
		}
	}
}
