/*
 * Result codes returned by _DTE.LaunchWizard. Success is -1 and failure is 0, so a nonzero check
 * does not test for success.
 */
using System.Runtime.InteropServices;

namespace EnvDTE
{
    [Guid("D920605A-11DD-4A12-A8DC-10578BB08606")]
    [TypeIdentifier("80cc9f66-e7d8-4ddd-85b6-d9e6cd0e93e2", "EnvDTE.wizardResult")]
    public enum wizardResult
    {
        wizardResultSuccess = -1,
        wizardResultFailure = 0,
        wizardResultCancel = 1,
        wizardResultBackOut = 2
    }
}
