// Stand-in for the IDE (Teltarex Studio host): the payload a drag carries, with its status text and cursor point.
using System.Windows;

namespace Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework
{
    public class AVRDataObject
    {
        public Point Point { get; set; }

        public object DataTransferred { get; set; }

        public object StatusMessage { get; set; }
    }
}
