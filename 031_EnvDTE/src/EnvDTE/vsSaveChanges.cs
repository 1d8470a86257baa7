/*
 * Save choices for Document.Close, numbered from 1, with vsSaveChangesPrompt (3) as Close's
 * default.
 */
using System.Runtime.InteropServices;

namespace EnvDTE
{
    [Guid("AAE3FAE8-8AFC-11D2-ADEE-00C04F7971C3")]
    [TypeIdentifier("80cc9f66-e7d8-4ddd-85b6-d9e6cd0e93e2", "EnvDTE.vsSaveChanges")]
    public enum vsSaveChanges
    {
        vsSaveChangesYes = 1,
        vsSaveChangesNo = 2,
        vsSaveChangesPrompt = 3
    }
}
