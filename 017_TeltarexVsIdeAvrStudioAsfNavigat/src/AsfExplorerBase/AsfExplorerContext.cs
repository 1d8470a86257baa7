/*
 * Holds the sort direction shared by every project view model; it is true until the sort command
 * toggles it.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase
{
    public static class AsfExplorerContext
    {
        private static bool ascending = true;

        public static bool SortAsc
        {
            get
            {
                return ascending;
            }

            set
            {
                AsfExplorerContext.ascending = value;
            }
        }
    }
}
