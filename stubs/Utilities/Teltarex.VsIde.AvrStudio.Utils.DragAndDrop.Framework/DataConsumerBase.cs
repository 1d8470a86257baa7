// Stand-in for the IDE (Teltarex Studio host): base of a drop target; reads the dragged data in its formats.
using System;
using System.Windows;

namespace Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework
{
    public abstract class DataConsumerBase : IDataConsumer
    {
        private readonly string[] _dataFormats;

        protected DataConsumerBase(string[] dataFormats)
        {
            _dataFormats = dataFormats ?? new string[0];
        }

        public abstract event EventHandler DropEventHandler;

        public abstract DataConsumerActions DataConsumerActions { get; }

        public abstract void DropTarget_DragEnter(object sender, DragEventArgs e);

        public abstract void DropTarget_DragOver(object sender, DragEventArgs e);

        public abstract void DropTarget_Drop(object sender, DragEventArgs e);

        /// <summary>The dragged data stored under the first of this consumer's formats present, else null.</summary>
        public object GetData(DragEventArgs e)
        {
            foreach (string format in _dataFormats)
            {
                if (e.Data.GetDataPresent(format))
                {
                    return e.Data.GetData(format);
                }
            }
            return null;
        }
    }
}
