/*
 * Holds a user's backup choice and backup path for an upgrade.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement
{
	public class AsfUpgradeData
	{
		public bool BackupChosen { get; set; }
		public string BackupPath { get; set; }
	}
}
