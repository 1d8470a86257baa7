// Stand-in for the IDE (Teltarex Studio host): a drop target as DropManager drives it.
using System;
using System.Windows;

namespace Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework
{
    public interface IDataConsumer
    {
        event EventHandler DropEventHandler;

        DataConsumerActions DataConsumerActions { get; }

        void DropTarget_DragEnter(object sender, DragEventArgs e);

        void DropTarget_DragOver(object sender, DragEventArgs e);

        void DropTarget_Drop(object sender, DragEventArgs e);
    }
}
