// Stand-in for the IDE (Teltarex Studio host): what a drag source offers (Utilities drag-and-drop framework).
using System;

namespace Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework
{
    [Flags]
    public enum DataProviderActions
    {
        None = 0,
        Copy = 1,
        Move = 2,
        Link = 4,
        Csv = 8,
        Text = 16,
        Xml = 32
    }
}
