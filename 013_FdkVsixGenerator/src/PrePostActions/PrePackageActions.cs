/*
 * Base type for a step run before packaging, invoked through Execute.
 */
namespace Fdk.VsixGenerator.PrePostActions
{
    public abstract class PrePackageActions
    {
        public abstract void Execute();
    }
}
