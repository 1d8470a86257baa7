/*
 * Holds the values of one FDK manifest as strings, each starting from a default, so a new instance
 * already forms a complete manifest. FdkManifestReader overwrites the string properties from a
 * manifest file by reflection. It matches each property name to an XML element name.
 * FdkManifestWriter substitutes the values into a template by token. FdkManifestInfoValidator
 * attributes on some properties name entries in the Validators map. Each delegate there returns
 * true when its input is invalid and puts the message in its out parameter.
 */
using System;
using System.Collections.Generic;

namespace Fdk.Common.FdkManifest
{
    /// <summary>
    /// Represents a .fdkmanifest, which is used to store extra information about the FDK.
    /// </summary>
    public class FdkManifestInfo
    {
        /// <summary>
        /// Signature shared by the ValidationHelper checks in Validators: true means the input
        /// failed and errorText holds the message; false leaves errorText empty.
        /// </summary>
        public delegate bool ValidateXmlText(string input, out string errorText);

        /// <summary>
        /// The names in these attributes are keys into Validators; "Description" has no entry
        /// there, so it is skipped.
        /// </summary>
        [FdkManifestInfoValidator("GuidValidation")]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [FdkManifestInfoValidator("StringNotEmpty")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [FdkManifestInfoValidator("StringNotEmpty")]
        public string Author
        {
            get { return _author; }
            set { _author = value; }
        }

        /// <summary>
        /// Both validators apply, so Org must be non-blank and contain only letters, digits, '_'
        /// and '-'; "CN" passes, while "C N" fails AuthorValidation on the space.
        /// </summary>
        [FdkManifestInfoValidator("StringNotEmpty", "AuthorValidation")]
        public string Org
        {
            get { return _org; }
            set { _org = value; }
        }

        [FdkManifestInfoValidator("StringNotEmpty", "AuthorValidation")]
        public string ShortName
        {
            get { return _shortName; }
            set { _shortName = value; }
        }

        [FdkManifestInfoValidator("Description")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// VersionValidation accepts what System.Version.TryParse accepts, so "1.0.0" passes while
        /// "1" or "v1.0" fails.
        /// </summary>
        [FdkManifestInfoValidator("VersionValidation")]
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }
        
        public string Locale
        {
            get { return _locale; }
            set { _locale = value; }
        }

        public string Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        public string PreviewImage
        {
            get { return _previewImage; }
            set { _previewImage = value; }
        }

        public string InstalledByMsi
        {
            get { return _installedByMsi; }
            set { _installedByMsi = value; }
        }

        public string AllUsers
        {
            get { return _allUsers; }
            set { _allUsers = value; }
        }

        public string MoreInfoUrl
        {
            get { return _moreInfoUrl; }
            // The value is XML-escaped when set, so "&" is stored as "&amp;" and the template
            // stays well formed. The reader sets this property from InnerText, which is already
            // unescaped, so the value is escaped again.
            set { _moreInfoUrl = System.Security.SecurityElement.Escape(value); }
        }

        /// <summary>
        /// Escaped on set the same way as MoreInfoUrl; the writer places the stored, escaped text
        /// at its token in the template.
        /// </summary>
        public string GettingStartedGuide
        {
            get { return _gettingStartedGuide; }
            set { _gettingStartedGuide = System.Security.SecurityElement.Escape(value); }
        }

        public string Documentation
        {
            get { return _documentation; }
            set { _documentation = value; }
        }

        public string License
        {
            get { return _license; }
            set { _license = value; }
        }

        public string Categories
        {
            get { return _categories; }
            set { _categories = value; }
        }

        public string Kits
        {
            get { return _kits; }
            set { _kits = value; }
        }

        /// <summary>
        /// The reader looks for an element named Technologies and the writer fills the
        /// "$Technologies$" token, even though the backing field is _technology.
        /// </summary>
        public string Technologies
        {
            get { return _technology; }
            set { _technology = value; }
        }

        /// <summary>
        /// The reader replaces this object with a new SupportedProducts after reading, so its
        /// defaults come back for any value the file lacks.
        /// </summary>
        public SupportedProducts SupportedProducts
        {
            get { return _supportedProducts; }
            set { _supportedProducts = value; }
        }

        /// <summary>
        /// The reader never sets this, so a read manifest keeps the MinVersion and MaxVersion from
        /// the constructor.
        /// </summary>
        public SupportedFrameworkRuntimeEdition SupportedFrameworkRuntimeEdition
        {
            get { return _supportedFrameworkRuntimeEdition; }
            set { _supportedFrameworkRuntimeEdition = value; }
        }

        /// <summary>
        /// A public instance field, so each FdkManifestInfo has its own map, which callers can
        /// extend; the keys are the names given in FdkManifestInfoValidator attributes.
        /// </summary>
        public Dictionary<string, ValidateXmlText> Validators = new Dictionary<string, ValidateXmlText>
        {
            { "StringNotEmpty", ValidationHelper.EmptyStringValidation },
            { "AuthorValidation", ValidationHelper.AuthorValidation },
            { "VersionValidation", ValidationHelper.VersionValidation },
            { "GuidValidation", ValidationHelper.GuidValidation },
            { "InvalidUriValidation", ValidationHelper.InvalidUriValidation }
        };

        #region Private Data

        /// <summary>
        /// Lower-cased because GuidValidation rejects any capital letter; the default Id therefore
        /// passes validation.
        /// </summary>
        private string _id = Guid.NewGuid().ToString().ToLower();
        private string _name = "Firmware Project";
        private string _author = "Company Name";
        private string _org = "CN";
        private string _shortName = "FP";
        private string _description = "Description of the main features. Mention also the supported part number(s), the board it is running on and the compiler it supports";
        private string _version = "1.0.0";
        /// <summary>
        /// Locale has no validator attribute, so any text read from a file is kept as is.
        /// </summary>
        private string _locale = "1033";
        private string _icon = string.Empty;
        private string _previewImage = string.Empty;
        /// <summary>
        /// Flags are kept as text such as "false" because the writer substitutes them into the
        /// template as strings.
        /// </summary>
        private string _installedByMsi = "false";
        private string _allUsers = "false";
        private string _moreInfoUrl = "http://asf.teltarex.com/docs/latest/";
        private string _gettingStartedGuide = string.Empty;
        private string _documentation = string.Empty;
        private string _license = "License.txt";
        private string _categories = string.Empty;
        private string _kits = string.Empty;
        private string _technology = string.Empty;

        private SupportedProducts _supportedProducts = new SupportedProducts();
        private SupportedFrameworkRuntimeEdition _supportedFrameworkRuntimeEdition = new SupportedFrameworkRuntimeEdition();
        #endregion
    }

    public class SupportedProducts
    {
        #region Properties

        public string IsolatedShell
        {
            get { return _isolatedShell; }
            set { _isolatedShell = value; }
        }

        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }
        #endregion
        #region Private data

        private string _isolatedShell = "TeltarexStudio";
        private string _version = "7.0";
        #endregion
    }

    public class SupportedFrameworkRuntimeEdition
    {
        public SupportedFrameworkRuntimeEdition()
        {
            MinVersion = "4.0"; // .NET v4
            MaxVersion = "4.5"; // .NET v4.5
        }

        public string MinVersion { get; set; }
        public string MaxVersion { get; set; }
    }
}
