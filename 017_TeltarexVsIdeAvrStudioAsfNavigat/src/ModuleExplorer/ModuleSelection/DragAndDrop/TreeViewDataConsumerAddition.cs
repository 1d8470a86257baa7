/*
 * Rejects drops of module-addition drags on a WPF drop target. Drag enter, drag over and drop all
 * route to one handler, which reads the dragged object through the base class's GetData and, when
 * it is a TreeViewDataProviderAddition with the same type arguments, reports no effect and marks
 * the event handled.
 */
using System;
using System.Windows;
using Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.DragAndDrop
{
    public class TreeViewDataConsumerAddition<TContainer, TObject> : DataConsumerBase, IDataConsumer
    where TContainer : UIElement
    where TObject : UIElement
    {

        public TreeViewDataConsumerAddition(string[] dataFormats)
            : base(dataFormats)
        {
        }

        public override event EventHandler DropEventHandler;

        /// <summary>
        /// Combines the Xml, Csv and Text consumer actions into one flag value.
        /// </summary>
        public override DataConsumerActions DataConsumerActions
        {
            get
            {
                return DataConsumerActions.Xml |
                       DataConsumerActions.Csv |
                       DataConsumerActions.Text;
            }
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
            var avrDataObject = GetData(e);
            {
                // The as-cast yields null for other providers or other type arguments, so those
                // drags keep their effects untouched.
                var avrDataProvider = avrDataObject as TreeViewDataProviderAddition<TContainer, TObject>;

                if (avrDataProvider != null)
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                }
            }
        }
    }
}
