/*
 * Starts an import of a START project archive in the import wizard. It uses the pack info it is
 * given, or builds one from a file the user picks.
 */
using System.IO;
using System.Windows.Forms;
using Acme.DataModel.Model;
using Teltarex.Acme.Wizard;

namespace Teltarex.Acme.Utils
{
    /// <summary>Opens the import wizard on an .atzip: the one given, or one the user picks.</summary>
    public static class AcmeImporterInvoker
    {
        public static void InvokeAcmeImporterHostUi(CmsisPackInfo packInfo = null)
        {
            if (packInfo == null)
            {
                using (var fileDialog = new OpenFileDialog { Filter = "Teltarex Start project (*.atzip)|*.atzip|All Files (*.*)|*.*" })
                {
                    // A cancelled dialog, or a name that no longer exists on disk, ends the call
                    // without opening the wizard.
                    if (fileDialog.ShowDialog() != DialogResult.OK || !File.Exists(fileDialog.FileName))
                        return;
                    packInfo = new CmsisPackInfo { CmisPackZipFilePath = fileDialog.FileName };
                }
            }
            // Only the zip path is set when the user picked the file; the wizard fills in the
            // rest.
            new ImportGpdscPackageWindow(packInfo, null, false).ShowModal();
        }
    }
}
