/*
 * Navigation options for ItemOperations.Navigate, whose members take the values 0 and 1 from
 * declaration order.
 */
using System.Runtime.InteropServices;

namespace EnvDTE
{
    [Guid("B4CC3E73-0038-47E5-BA52-D1183F8FDBF0")]
    [TypeIdentifier("80cc9f66-e7d8-4ddd-85b6-d9e6cd0e93e2", "EnvDTE.vsNavigateOptions")]
    public enum vsNavigateOptions
    {
        vsNavigateOptionsDefault,
        vsNavigateOptionsNewWindow
    }
}
