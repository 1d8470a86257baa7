/*
 * Writes the settings that a ToolchainSettingsCreator gathered to a given path. Since the creator
 * collects them in its constructor, PersistSettings saves that snapshot, and calling it again
 * overwrites the file with the same data.
 */
namespace Acme.Actions.Toolchain.DefaultToolchainValueGenerator
{
    internal class ToolchainSettingsPersistor
    {
        private Serializer _serializer;

        private ToolchainSettingsCreator _toolchainSettingsCreator;

        public ToolchainSettingsPersistor(string persistencePath, ToolchainSettingsCreator toolchainSettingsCreator)
        {
            _serializer = new Serializer(persistencePath);
            _toolchainSettingsCreator = toolchainSettingsCreator;
        }

        public void PersistSettings()
        {
            _serializer.Write(_toolchainSettingsCreator.ToolChainSettings);
        }
    }
}
