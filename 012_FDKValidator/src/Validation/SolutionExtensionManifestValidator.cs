/*
 * Checks solution-level manifests that have no project behind them. It reuses every check from the
 * project validator but overrides the item lookups: the license is looked for beside
 * PackageValidator.SolutionVsixManifest, and the preview image and icon in its Image subfolder.
 */
using System.Collections.Generic;
using System.IO;

namespace FDK.Validator.Validation
{
	public class SolutionExtensionManifestValidator : ProjectExtensionManifestValidator
	{
		#region Constructor

		public SolutionExtensionManifestValidator(List<string> filePaths)
			: base(filePaths, null)
		{
		}
		#endregion

		#region Private methods

		private static string VsixDir
		{
			get
			{
				return Path.GetDirectoryName(PackageValidator.SolutionVsixManifest);
			}
		}

		private static string ImageDir
		{
			get
			{
				return Path.Combine(VsixDir, "Image");
			}
		}

		/// <summary>
		/// A found file is returned as its bare file name. Otherwise the empty string makes the
		/// base class report it as missing.
		/// </summary>
		private static string GetManifestItem(string itemName, string dir)
		{
			string filepath = Path.Combine(dir, itemName);
			if (File.Exists(filepath))
			{
				return Path.GetFileName(filepath);
			}
			return string.Empty;
		}

		public override string GetLicenseItem(string itemName)
		{
			return GetManifestItem(itemName, VsixDir);

		}
		public override string GetPreviewImage(string itemName)
		{
			return GetManifestItem(itemName, ImageDir);

		}
		public override string GetIcon(string itemName)
		{
			return GetManifestItem(itemName, ImageDir);
		}
		#endregion
	}
}
