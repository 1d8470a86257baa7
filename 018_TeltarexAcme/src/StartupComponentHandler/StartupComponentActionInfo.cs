namespace Teltarex.Acme.StartupComponentHandler
{
    /// <summary>A startup component that the .atzip needs, with the version it needs and how the installed packs serve it.</summary>
    public class StartupComponentActionInfo
    {
        public StartupComponentActionInfo(string cclass, string cgroup, string cversion, StartupComponentState state)
        {
            Cclass = cclass;
            Cgroup = cgroup;
            Cversion = cversion;
            State = state;
        }

        public string Cclass { get; }

        public string Cgroup { get; }

        public string Cversion { get; }

        public StartupComponentState State { get; }

        public string LatestInstalledComponentVersion { get; set; }
    }
}
