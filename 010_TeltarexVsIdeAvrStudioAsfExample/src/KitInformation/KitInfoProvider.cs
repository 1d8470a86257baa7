/*
 * Loads the kit table from KitInfoReader lazily on the first lookup and answers later queries by
 * kit id from it.
 */
using System;
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Properties;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.KitInformation
{
    public static class KitInfoProvider
    {
        /// <summary>
        /// Lookups ignore case because the reader builds the table with a case-insensitive
        /// comparer. Read or lookup failures are rethrown with the kit id in the message.
        /// </summary>
        public static bool TryGetKitInfo(string kitInfoId, out KitInfo kitInfo)
        {
            try
            {
                LoadKitInformation();
                return _kitInformation.TryGetValue(kitInfoId, out kitInfo);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(Resources.FailedToGetKitInformationForKitId, kitInfoId ?? string.Empty, ex.Message), ex.InnerException);
            }
        }

        private static void LoadKitInformation()
        {
            // An empty table also triggers a load, so a kit file with no entries is read again on
            // every lookup.
            if (_kitInformation == null || _kitInformation.Count == 0)
            {
                _kitInformation = KitInfoReader.ReadKitInformation();
            }
        }

        private static IDictionary<string, KitInfo> _kitInformation;
    }
}
