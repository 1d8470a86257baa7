// Stand-in for the IDE (Teltarex Studio host): options of a component update.
namespace Teltarex.Studio.Services.Pack
{
    public class ComponentActionSetting
    {
        public ComponentActionSetting()
        {
        }

        public ComponentActionSetting(bool promptUser, bool removeFiles, bool updateBuildSettings, bool saveProject)
        {
            PromptUser = promptUser;
            RemoveFiles = removeFiles;
            UpdateBuildSettings = updateBuildSettings;
            SaveProject = saveProject;
        }

        public bool PromptUser { get; }

        public bool RemoveFiles { get; }

        public bool UpdateBuildSettings { get; }

        public bool SaveProject { get; }
    }
}
