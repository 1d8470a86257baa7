// Stand-in for the IDE (Teltarex Studio host): the link markers of the active editor; the newest one is active.
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.Text.Tagging;

namespace TelvoVanSoftware.SourceLinks
{
    public class TagSource
    {
        private static TagSource active;
        private Action<IEnumerable<ITagSpan<MarkerTag>>> tagsChanged;

        public TagSource()
        {
            active = this;
        }

        public static TagSource GetActive()
        {
            return active;
        }

        public void SetTagsChangedCallback(Action<IEnumerable<ITagSpan<MarkerTag>>> callback)
        {
            tagsChanged = callback;
        }
    }
}
