/*
 * Abstract base view model for editing an FdkManifestInfo; most properties pass straight through
 * to that object. Browse and clear commands pick files, keep their full paths in public fields and
 * store only the file name in the manifest. Derived classes register update actions keyed by name.
 * UpdateSettings runs all of them, then saves the XDK RebuildAndExport setting and writes the
 * manifest to the file name given at construction. Icon and preview bitmaps are loaded from either
 * the target path or the browsed path and scaled down for display.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Teltarex.Studio.Framework;
using Teltarex.VsIde.AvrStudio.Utils.Windows;
using Fdk.Common.FdkManifest;
using Fdk.DataProvider;
using EnvDTE;
using Fdk.DataProvider.ProjectSettingsSaver;
using Fdk.Ui.ExtensionManifestWindow.View;
using Fdk.Ui.ViewModelUtils;

namespace Fdk.Ui.ExtensionManifestWindow.ViewModel
{
	public abstract class FdkManifestControlViewModel : ViewModelBase<FdkManifestControlViewModel>
	{
		private readonly string _fdManifestFileName;
		private const string TextFilter = "Text Files (.txt)|*.txt|All Files (*.*)|*.*";
		private const string ImageFilter = "Images (*.BMP;*.JPG;*.GIF,*.PNG,*.TIFF)|*.BMP;*.JPG;*.GIF;*.PNG;*.TIFF|All files (*.*)|*.*";
		protected string DocFilter;

		private readonly DTE _dte;
		protected readonly FdkManifestInfo FdkManifestInfo;

		public ICommand IconBrowseButtonClick { get; set; }
		public ICommand LicenseBrowseButtonClick { get; set; }
		public ICommand PreviewBrowseButtonClick { get; set; }
		public ICommand AdvancedButtonClicked { get; set; }
		public ICommand DocBrowseButtonClick { get; set; }
		public ICommand IconClearButtonClick { get; set; }
		public ICommand PreviewClearButtonClick { get; set; }
		public ICommand DocClearButtonClick { get; set; }

		protected FdkManifestControlViewModel(FdkManifestInfo fdkManifestInfo, string fdManifestFileName)
		{
			FdkManifestInfo = fdkManifestInfo;
			_fdManifestFileName = fdManifestFileName;
			_dte = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(DTE)) as DTE;
			// ReBuildExport starts from the shared XDK setting and is written back to it by
			// SaveSettings.
			ReBuildExport = XdkSettingsContext.RebuildAndExport;
			IconBrowseButtonClick = new RelayCommand<EventArgs>(IconBrowseButtonClickHandler);
			LicenseBrowseButtonClick = new RelayCommand<EventArgs>(LicenseBrowseButtonClickHandler);
			PreviewBrowseButtonClick = new RelayCommand<EventArgs>(PreviewBrowseButtonClickHandler);
			AdvancedButtonClicked = new RelayCommand<EventArgs>(AdvancedButtonClickedHandler);
			IconClearButtonClick = new RelayCommand<EventArgs>(IconClearButtonClickHandler);
			PreviewClearButtonClick = new RelayCommand<EventArgs>(PreviewClearButtonClickHandler);
		}
		

		public string Id
		{ 
			get { return FdkManifestInfo.Id; }
			set { FdkManifestInfo.Id = value; }
		}

		public string ProductName
		{
			get { return FdkManifestInfo.Name; }
			set { FdkManifestInfo.Name = value; }
		}

		public string Author
		{
			get  { return FdkManifestInfo.Author; }
			set  { FdkManifestInfo.Author = value;}
		}

		public string Version
		{
			get { return FdkManifestInfo.Version; }
			set { FdkManifestInfo.Version = value; }
		}
			
		public string ShortName
		{
			get  { return FdkManifestInfo.ShortName; }
			set  { FdkManifestInfo.ShortName = value; }
		}

		public string Org
		{
			get { return FdkManifestInfo.Org; }
			set { FdkManifestInfo.Org = value; }
		}

		public string Description
		{
			get { return  FdkManifestInfo.Description;}
			set { FdkManifestInfo.Description = value; }
		}

		/// <summary>
		/// Full path of the browsed license file; LicenseTerm holds only its file name.
		/// </summary>
		public string LicenseFileSystemPath;

		public virtual string LicenseTerm
		{
			get {  return FdkManifestInfo.License; }
			set {  FdkManifestInfo.License = value; }
		}

			
		public string ImageFileSystemPath;

		public string IconFileSystemPath;

		/// <summary>
		/// Setting the icon also tells bindings to reload IconPath, so the displayed image follows
		/// the new name.
		/// </summary>
		public virtual string Icon
		{
			get { return FdkManifestInfo.Icon; }
			set { FdkManifestInfo.Icon = value; OnPropertyChanged("IconPath"); }
		}


		public virtual string PreviewImage
		{ 
			get { return FdkManifestInfo.PreviewImage; }
			set { FdkManifestInfo.PreviewImage = value; OnPropertyChanged("PreviewImagePath"); }
		}

		public virtual bool IsDocumenntationEnabled { get; set; }

		public string MoreInfoUrl
		{
			get { return FdkManifestInfo.MoreInfoUrl; }
			set { FdkManifestInfo.MoreInfoUrl = value; OnPropertyChanged("MoreInfoUrl"); }
		}

		public string GettingStartedGuide
		{
			get  { return FdkManifestInfo.GettingStartedGuide; }
			set  { FdkManifestInfo.GettingStartedGuide = value; OnPropertyChanged("GettingStartedGuide"); }
		}

		public virtual string Documentation
		{
			get  { return FdkManifestInfo.Documentation; }
			set  { FdkManifestInfo.Documentation = value; }
		}

		public string InstalledByMsi
		{
			get  { return FdkManifestInfo.InstalledByMsi; }
			set	 { FdkManifestInfo.InstalledByMsi = value; }
		}

		public string AllUsers
		{
			get { return FdkManifestInfo.AllUsers; }
			set { FdkManifestInfo.AllUsers = value; }
		}

		public virtual bool IsAdvancedBtnEnabled { get; set; }

		public virtual string HelpIndexTerm { get; set; }

		/// <summary>
		/// Checked by BtnCntrlViewModel.CanExeute; Save and Package are allowed only while this is
		/// 0.
		/// </summary>
		public int NoOfErrors { get; set; }

		public virtual string LicenseTargetPath { get; set; }

		public virtual string IconTargetPath { get; set; }

		public virtual string PreviewImageTargetPath { get; set; }

		public virtual string DocumentationTargetPath { get; set; }
		/// <summary>
		/// Maps a key to an action and the two string arguments it is called with; filled by
		/// RegisterUpdateSettingAction and run by ExecuteUpdateSettingActions.
		/// </summary>
		public Dictionary<string, Tuple<Action<string , string >,string,string>> UpdateSettingAction = new Dictionary<string, Tuple<Action<string,string>,string, string>>();

		public virtual bool IschkBoxPkgSoluAsOneEnabled { get; set; }

		private bool _packageSolutionAsOne;

		public BitmapImage IconPath
		{
			get
			{
				// The target path wins when that file exists; the browsed path is used only when
				// the target file is missing and the browsed one exists. Example: a newly browsed
				// icon with no target file yet shows the browsed file; if neither exists, the
				// target path is passed on and null results.
				if (System.IO.File.Exists(IconTargetPath) || !System.IO.File.Exists(IconFileSystemPath))
				{
					return ConvertToBitMapStream(IconTargetPath);
				}
				return ConvertToBitMapStream(IconFileSystemPath);
			}
		}

		public BitmapImage PreviewImagePath
		{ 
			get
			{
				// Same choice as IconPath, made between PreviewImageTargetPath and
				// ImageFileSystemPath.
				if ( File.Exists(PreviewImageTargetPath) || !File.Exists(ImageFileSystemPath))
				{
					return ConvertToBitMapStream(PreviewImageTargetPath);
				}
				return ConvertToBitMapStream(ImageFileSystemPath);
			}
		}
		public List<string> BooleanValues
		{
			// A new list is built on each read.
			get { return new List<string> {"true", "false" }; }
		}
		public string Categories
		{
			get { return FdkManifestInfo.Categories;}
			set  { FdkManifestInfo.Categories = value;}
		}

		public string Kits
		{
			get { return FdkManifestInfo.Kits; }
			set { FdkManifestInfo.Kits = value; }
		}

		public string Technologies
		{
			get { return FdkManifestInfo.Technologies; }
			set { FdkManifestInfo.Technologies = value; }
		}

		public bool ReBuildExport { get; set; }

		public bool PackageSolutionAsOne
		{
			get { return _packageSolutionAsOne; }
			set
			{
				_packageSolutionAsOne = value;
				// Only asks bindings to re-read IsAdvancedBtnEnabled, whose value comes from the
				// virtual property.
				OnPropertyChanged("IsAdvancedBtnEnabled");
			}
		}

		protected void RegisterUpdateSettingAction(string key, Action<string,string> action, params string[] args)
		{
			// Registering an existing key replaces its entry. args must hold at least two values;
			// only the first two are kept, and fewer throw IndexOutOfRangeException.
			if (UpdateSettingAction.ContainsKey(key))
			{
				UpdateSettingAction[key] = new Tuple<Action<string,string>,string, string>(action, args[0],args[1]);
				return;
			}
			UpdateSettingAction.Add(key,new Tuple<Action<string,string>,string, string>(action,args[0],args[1]));
		}

		protected void ExecuteUpdateSettingActions()
		{
			// Actions run in the dictionary's enumeration order, each with its stored pair of
			// strings.
			foreach (var action in UpdateSettingAction.Select(action => action.Value))
			{
				action.Item1(action.Item2,action.Item3);
			}
		}

		public void UpdateSettings()
		{
			// Actions run before the write, so any change they make to FdkManifestInfo is included
			// in the saved manifest.
			ExecuteUpdateSettingActions();
			SaveSettings();
		}

		private void PreviewBrowseButtonClickHandler(EventArgs obj)
		{
			var fileName = GetFileFromUser(ImageFilter);
			if (!string.IsNullOrEmpty(fileName))
			{
				if (System.IO.File.Exists(fileName))
				{
					var localFileName = Path.GetFileName(fileName);
					// The full path is set before PreviewImage because that setter raises
					// PreviewImagePath, which reads ImageFileSystemPath.
					ImageFileSystemPath = fileName;
					PreviewImage = localFileName;
				}
			}
			// Raised even when the dialog was cancelled or the file is missing, in which case
			// nothing was changed.
			OnPropertyChanged("PreviewImage");
		}

		private void LicenseBrowseButtonClickHandler(EventArgs obj)
		{
			var fileName = GetFileFromUser(TextFilter);
			if (!string.IsNullOrEmpty(fileName))
			{
				if (System.IO.File.Exists(fileName))
				{
					var localFileName = Path.GetFileName(fileName);
					LicenseFileSystemPath = fileName;
					LicenseTerm = localFileName;
				}
			}
			OnPropertyChanged("LicenseTerm");

		}

		private void IconBrowseButtonClickHandler(EventArgs obj)
		{
			var fileName = GetFileFromUser(ImageFilter);
			if (!string.IsNullOrEmpty(fileName))
			{
				if (System.IO.File.Exists(fileName))
				{
					var localFileName = Path.GetFileName(fileName);
					// As with the preview, the full path must be set before Icon so the IconPath
					// refresh sees the new file.
					IconFileSystemPath = fileName;
					Icon = localFileName;
				}
			}
			OnPropertyChanged("Icon");
		}

		private void AdvancedButtonClickedHandler(EventArgs obj)
		{
			var advancedView = new FdkManifestAdvancedOptionsView(this);
			advancedView.ShowModal();
		}		

		private void IconClearButtonClickHandler(EventArgs obj)
		{
			// Icon's setter raises IconPath while the old IconFileSystemPath is still set; the
			// explicit notifications below run after both are cleared.
			Icon = string.Empty;
			IconFileSystemPath = string.Empty;
			OnPropertyChanged("Icon");
			OnPropertyChanged("IconPath");
			OnPropertyChanged("IconTargetPath");
		}

		private void PreviewClearButtonClickHandler(EventArgs obj)
		{
			PreviewImage = string.Empty;
			ImageFileSystemPath = string.Empty;
			OnPropertyChanged("PreviewImage");
			OnPropertyChanged("PreviewImagePath");
			OnPropertyChanged("PreviewImageTargetPath");
		}

		protected string GetRelativePath(string fullPath,string referencePath)
		{
			var separators = new[] { '\\', '/' };
			// Strips as many characters as referencePath has, then leading slashes; it does not
			// check that fullPath starts with referencePath, and a shorter fullPath makes
			// Substring throw. Example: "C:\p\img\a.png" against "C:\p" gives "img\a.png".
			var relativePath = fullPath.Substring(referencePath.Length);
			return !string.IsNullOrEmpty(relativePath) ? relativePath.TrimStart(separators) : string.Empty;
		}

		protected static string GetFileFromUser(string filter)
		{
			var openFileDialog = new System.Windows.Forms.OpenFileDialog { Filter = filter };
			var result = openFileDialog.ShowModal();
			// Returns an empty string when the user cancels, which the browse handlers treat as no
			// choice.
			return result != System.Windows.Forms.DialogResult.OK ? string.Empty : openFileDialog.FileName;
		}

		private void SaveSettings()
		{
			// The XDK setting is saved first; its failures are swallowed, so the manifest is still
			// written.
			SaveXdkSettings(ReBuildExport);
			new FdkManifestWriter(_fdManifestFileName).Write(FdkManifestInfo);
		}

		private static void SaveXdkSettings(bool value)
		{
			try
			{
				IXdkSettingsSaver _xdkSettingsSaver = XdkSettingsContext.XdkSettingsSaver;
				if (_xdkSettingsSaver != null)
				{
					// The shared context is updated before persisting, so the new value stays in
					// memory even if the save call throws.
					XdkSettingsContext.RebuildAndExport = value;
					_xdkSettingsSaver.SaveXdkSettingRebuildAndExport();
				}
			}
			catch (Exception)
			{
			}
		}

		private static BitmapImage  ConvertToBitMapStream(Object value)
		{
			var path = value as string;
			// Returns null for a null, non-string or missing path, which leaves the bound image
			// empty.
			if (path != null && File.Exists(path))
			{
				var myBitmapImage = new BitmapImage();
				using (var stream = File.OpenRead(path))
				{
					myBitmapImage.BeginInit();
					// Decodes at a height of 100 pixels; the width keeps the image's aspect ratio.
					myBitmapImage.DecodePixelHeight = 100;
					myBitmapImage.StreamSource = stream;
					// OnLoad reads the whole image during EndInit, so the stream can be disposed
					// when the using block ends; Freeze makes the bitmap read-only and usable from
					// other threads.
					myBitmapImage.CacheOption = BitmapCacheOption.OnLoad;
					myBitmapImage.EndInit();
					myBitmapImage.Freeze();
				}
				return myBitmapImage;
			}
			return null;
		}
	}
}
