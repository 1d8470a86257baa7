// Stand-in for the IDE (Teltarex Studio host): creates a link plugin and holds its callbacks.
using System;
using System.Text.RegularExpressions;

namespace TelvoVanSoftware.SourceLinks
{
    public class PluginFactory
    {
        public enum PluginKind
        {
            SendToDebugger
        }

        public PluginFactory(string name, PluginFlags flags, PluginKind kind)
        {
            Name = name;
            Flags = flags;
            Kind = kind;
        }

        public string Name { get; }

        public PluginFlags Flags { get; }

        public PluginKind Kind { get; }

        public Func<MarkerContext, string> BitmapCallback { get; set; }

        public static bool ForceNormalRegex { get; private set; }

        public static bool? NoNag { get; private set; }

        /// <summary>Sets the two switches until the returned scope is disposed.</summary>
        public static IDisposable CreateScope(bool forceNormalRegex, bool? noNag)
        {
            bool oldForce = ForceNormalRegex;
            bool? oldNoNag = NoNag;
            ForceNormalRegex = forceNormalRegex;
            NoNag = noNag;
            return new Scope(() => { ForceNormalRegex = oldForce; NoNag = oldNoNag; });
        }

        /// <summary>The text on one line, runs of white space made one space.</summary>
        public static string Clean(string text)
        {
            return text == null ? null : Regex.Replace(text, @"\s+", " ").Trim();
        }

        private class Scope : IDisposable
        {
            private Action restore;

            public Scope(Action restore)
            {
                this.restore = restore;
            }

            public void Dispose()
            {
                restore?.Invoke();
                restore = null;
            }
        }
    }
}
