/*
 * Base type for a step run after packaging, invoked through Execute.
 */
namespace Fdk.VsixGenerator.PrePostActions
{
    public abstract class PostPackageActions
    {
        public abstract void Execute();
    }
}
