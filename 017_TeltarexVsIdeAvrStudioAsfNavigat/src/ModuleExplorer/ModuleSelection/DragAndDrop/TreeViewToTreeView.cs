/*
 * Acts as a drop target for tree-view drags and accepts both removal and addition data. Each
 * handler funnels into DragOverOrDrop, which checks the dragged data first as
 * TreeViewDataProviderRemoval and then as TreeViewDataProviderAddition, both with the same type
 * arguments. A match sets the Move effect and marks the event handled. Only an actual drop raises
 * DropEventHandler, with the provider's DataObject as sender, so subscribers decide what the drop
 * does.
 */
using Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.DragAndDrop
{
    [global::Asf.Service.Interface.ExcludeFromCoverage]
    public class TreeViewToTreeView<TSourceContainer, TSourceObject> : DataConsumerBase, IDataConsumer
        where TSourceContainer : UIElement
        where TSourceObject : UIElement 
    {
        public TreeViewToTreeView(string [] dataFormats) : base(dataFormats)
        {

        }

        public override event EventHandler DropEventHandler;

        public override DataConsumerActions DataConsumerActions
        {
            // Copy, Move and Link are advertised, but the effect reported for recognised data is
            // Move.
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
            // GetData is read once for each provider type; data that fits neither type leaves the
            // event arguments unchanged.
            TreeViewDataProviderRemoval<TSourceContainer, TSourceObject> removalDataProvider = GetData(e) as TreeViewDataProviderRemoval<TSourceContainer, TSourceObject>;
            if (removalDataProvider != null)
            {
                TSourceContainer sourceContainer = removalDataProvider.SourceContainer;
                TSourceObject sourceObject = removalDataProvider.SourceObject;
                ItemsControl destinationContainer = DragAndDropUtils.FindParentControlIncludingMe<ItemsControl>(sender as DependencyObject);
                object destinationObject = e.Source;

                if (bDrop)
                {
                    // The null check skips raising the event when nobody subscribes; subscribers
                    // get the DataObject as sender and an empty EventArgs.
                    if (DropEventHandler != null)
                    {
                        DropEventHandler(removalDataProvider.DataObject, new EventArgs()); 
                    }                    
                }

                // Move is also reported on enter and over, so the drag shows a move before the
                // drop.
                e.Effects = DragDropEffects.Move;
                e.Handled = true;
            }

            TreeViewDataProviderAddition<TSourceContainer, TSourceObject> additionDataProvider = 
                GetData(e) as TreeViewDataProviderAddition<TSourceContainer, TSourceObject>;
            // Addition data takes exactly the same path as removal data; the sender alone does not
            // say which provider it came from.
            if (additionDataProvider != null)
            {
                TSourceContainer sourceContainer = additionDataProvider.SourceContainer;
                TSourceObject sourceObject = additionDataProvider.SourceObject;
                ItemsControl destinationContainer = DragAndDropUtils.FindParentControlIncludingMe<ItemsControl>(sender as DependencyObject);
                object destinationObject = e.Source;

                if (bDrop)
                {
                    if (DropEventHandler != null)
                    {
                        DropEventHandler(additionDataProvider.DataObject, new EventArgs());
                    }
                }

                e.Effects = DragDropEffects.Move;
                e.Handled = true;
            }
        }
    }
}
