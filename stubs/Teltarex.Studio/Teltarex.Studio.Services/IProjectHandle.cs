// Stand-in for the IDE (Teltarex Studio host): the project node's file and property access.
namespace Teltarex.Studio.Services
{
    public interface IProjectHandle
    {
        void AddFile(string filePath, string projectFolder, bool addAsLink);

        void RemoveFile(string projectRelativePath, bool deleteFromDisk);

        void SetProperty(string propertyName, string value, string condition);

        /// <summary>Name of the toolchain the project builds with.</summary>
        string ToolchainName { get; }
    }
}
