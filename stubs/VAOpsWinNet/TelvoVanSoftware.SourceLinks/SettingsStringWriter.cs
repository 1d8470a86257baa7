// Stand-in for the IDE (Teltarex Studio host): writes settings as "name: value" entries.
using System.Text;

namespace TelvoVanSoftware.SourceLinks
{
    public class SettingsStringWriter
    {
        private readonly StringBuilder builder;
        private readonly string separator;

        public SettingsStringWriter(StringBuilder builder, string separator)
        {
            this.builder = builder;
            this.separator = separator;
        }

        public void Write(string name, object value)
        {
            builder.Append(name).Append(": ").Append(value).Append(separator);
        }
    }
}
