/*
 * Holds the mutable settings the conversion wizard pages share through the wizard's State, with a
 * backup enabled by default and pointed at the user's Personal folder.
 */
using System;
using Teltarex.VsIde.AvrStudio.AsfWizardElements;
#pragma warning disable 1591

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement.Conversion
{
    /// <summary>
    /// ConversionState
    /// </summary>
    public class ConversionState : IAsfWizardState
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ConversionState()
        {
            // Because of this default, the backup page first shows the backup box checked.
            BackupChosen = true;
            // This becomes the backup location unless the backup page's browse dialog sets
            // another.
            BackupPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        /// <summary>
        /// From version
        /// </summary>
        public string FromVersion { get; set; }

        /// <summary>
        /// Like the other string properties without a default, this is null until it is set.
        /// </summary>
        public string ToVersion { get; set; }

        /// <summary>
        /// The project being converted
        /// </summary>
        public string ProjectPath { get; set; }

        public bool BackupChosen { get; set; }
        public string BackupPath { get; set; }
        public string ProjectName { get; set; }

        /// <summary>
        /// Extension ID.
        /// </summary>
        public string ExtensionId { get; set; }
    }
}
