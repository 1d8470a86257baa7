// Stand-in for the IDE (Teltarex Studio host): where a link marker stands.
namespace TelvoVanSoftware.SourceLinks
{
    public class MarkerContext
    {
        public int Line { get; set; }

        public string Text { get; set; }

        public override string ToString()
        {
            return string.Format("{0}: {1}", Line, Text);
        }
    }
}
