// Stand-in for the IDE (Teltarex Studio host): a file of a pack component used by a project.
namespace Teltarex.Studio.Services.Pack
{
    public interface IComponentFile
    {
        /// <summary>The file's category, e.g. "Include", "Source", "Header".</summary>
        string Category { get; }

        string AbsolutePath { get; }
    }
}
