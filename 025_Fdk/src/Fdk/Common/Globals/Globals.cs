namespace Fdk.Common.Globals
{
    /// <summary>
    /// Anchor for this assembly's embedded templates (Fdk.Common.Resources.*): callers take
    /// typeof(Globals).Assembly and read the template streams from it.
    /// </summary>
    public static class Globals
    {
    }
}
