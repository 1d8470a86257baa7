// Stand-in for the IDE (Teltarex Studio host): hands an element's drag events to its data consumer.
using System.Windows;

namespace Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework
{
    public class DropManager
    {
        public DropManager(UIElement dropTarget, IDataConsumer consumer)
        {
            dropTarget.AllowDrop = true;
            dropTarget.PreviewDragEnter += consumer.DropTarget_DragEnter;
            dropTarget.PreviewDragOver += consumer.DropTarget_DragOver;
            dropTarget.PreviewDrop += consumer.DropTarget_Drop;
        }
    }
}
