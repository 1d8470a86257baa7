// Stand-in for the IDE (Teltarex Studio host): one link's options.
using System.Collections.Generic;

namespace TelvoVanSoftware.SourceLinks
{
    public class HwLinkOptions
    {
        public enum LinkBehavior
        {
            OpenInExtBrowser,
            OpenInIntBrowser,
            ShellExecute
        }

        private readonly Dictionary<LinkSettings, object> values = new Dictionary<LinkSettings, object>();

        public string Name { get => GetValue(LinkSettings.Name) as string; set => SetLinkProperty(LinkSettings.Name, value); }

        public bool Enabled { get => GetValue(LinkSettings.Enabled) as bool? ?? true; set => SetLinkProperty(LinkSettings.Enabled, value); }

        public string PluginName { get => GetValue(LinkSettings.PluginName) as string; set => SetLinkProperty(LinkSettings.PluginName, value); }

        public string PluginRegex { get => GetValue(LinkSettings.PluginRegex) as string; set => SetLinkProperty(LinkSettings.PluginRegex, value); }

        public bool ReadOnly { get; set; }

        public string Scope { get; set; }

        public bool IsDirty { get; private set; }

        public string PluginSettingsFile { get; set; }

        private object GetValue(LinkSettings setting)
        {
            object value;
            return values.TryGetValue(setting, out value) ? value : null;
        }

        public void SetLinkProperty(LinkSettings setting, object value)
        {
            values[setting] = value;
            IsDirty = true;
        }

        public string GetLinkPropertyValue(LinkSettings setting, string format)
        {
            return string.Format(format ?? "{0}: {1}", setting, GetValue(setting));
        }

        public void ForEachSetting(SettingsStringWriter writer, bool onlyChanged)
        {
            foreach (KeyValuePair<LinkSettings, object> value in values)
            {
                writer.Write(value.Key.ToString(), value.Value);
            }
        }

        /// <summary>Drops every setting but the name.</summary>
        public void LoadDefaultSettingValues()
        {
            string name = Name;
            values.Clear();
            values[LinkSettings.Name] = name;
            IsDirty = true;
        }
    }
}
