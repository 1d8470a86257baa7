// Stand-in for the IDE (Teltarex Studio host): an installed package (flavour) of a toolchain.
namespace Teltarex.Studio.Extensibility.Toolchain
{
    public class ToolchainPackage
    {
        public ToolchainPackage(string name, string basePath, bool isInstalled)
        {
            Name = name;
            BasePath = basePath;
            IsInstalled = isInstalled;
        }

        public string Name { get; }

        public string BasePath { get; }

        public bool IsInstalled { get; }

        public override bool Equals(object obj)
        {
            ToolchainPackage other = obj as ToolchainPackage;
            return other != null && other.Name == Name && other.BasePath == BasePath && other.IsInstalled == IsInstalled;
        }

        public override int GetHashCode()
        {
            return (Name ?? string.Empty).GetHashCode() ^ (BasePath ?? string.Empty).GetHashCode();
        }
    }
}
