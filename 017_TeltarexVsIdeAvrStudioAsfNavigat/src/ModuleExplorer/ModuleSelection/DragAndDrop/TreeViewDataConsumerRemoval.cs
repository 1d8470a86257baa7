/*
 * Acts as a drop target that recognises tree-view removal data and refuses it. On drag-enter,
 * drag-over and drop alike, matching data sets the effect to None and marks the event handled.
 * Data that is not a TreeViewDataProviderRemoval with the same type arguments leaves the event
 * arguments untouched.
 */
using Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.DragAndDrop
{
    public class TreeViewDataConsumerRemoval<TContainer, TObject> : DataConsumerBase, IDataConsumer
        where  TContainer : UIElement
        where TObject : UIElement 
    {
        public TreeViewDataConsumerRemoval(string[] dataFormats) : base(dataFormats)
        {

        }

        public override event EventHandler DropEventHandler;

        public override DataConsumerActions DataConsumerActions
        {
            get { return DataConsumerActions.Copy | DataConsumerActions.Move | DataConsumerActions.Link; }
        }
        
        public override void DropTarget_DragEnter(object sender, DragEventArgs e)
        {
            DragOverOrDrop(false, sender, e);
        }

        public override void DropTarget_DragOver(object sender, DragEventArgs e)
        {
            DragOverOrDrop(false, sender, e);
        }

        public override void DropTarget_Drop(object sender, DragEventArgs e)
        {
            DragOverOrDrop(true, sender, e);
        }

        private void DragOverOrDrop(bool bDrop, object sender, DragEventArgs e)
        {
            // The as-cast yields null for any other provider, including one with different type
            // arguments, so such data is ignored.
            TreeViewDataProviderRemoval<TContainer, TObject> tvdp = GetData(e) as TreeViewDataProviderRemoval<TContainer, TObject>;
            if (tvdp != null)
            {
                TContainer sourceContainer = tvdp.SourceContainer;
                TObject sourceObject = tvdp.SourceObject;
                TContainer destinationContainer = DragAndDropUtils.FindParentControlIncludingMe<TContainer>(sender as DependencyObject);
                TObject destinationObject = e.Source as TObject;

                // Marking the event handled keeps routed handlers that skip handled events from
                // changing the None effect.
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }
    }
}
