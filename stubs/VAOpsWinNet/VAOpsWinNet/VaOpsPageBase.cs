// Stand-in for the IDE (Teltarex Studio host): the add-in's options page base; open pages list themselves in Pages.
using System.Collections.Generic;

namespace VAOpsWinNet
{
    public class VaOpsPageBase
    {
        public static List<VaOpsPageBase> Pages { get; } = new List<VaOpsPageBase>();

        public VaOpsPageBase()
        {
            Pages.Add(this);
        }
    }
}
