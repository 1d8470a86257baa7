// Stand-in for the IDE (Teltarex Studio host): the add-in's theme colour resource keys.
using System.Windows;

namespace VaWPFTheming
{
    public static class VSColorKeys
    {
        public static readonly object WindowTextKey = new ComponentResourceKey(typeof(VSColorKeys), "WindowText");
    }
}
