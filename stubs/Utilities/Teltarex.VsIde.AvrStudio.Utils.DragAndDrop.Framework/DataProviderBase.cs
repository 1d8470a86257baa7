// Stand-in for the IDE (Teltarex Studio host): base of a drag source; keeps what the drag started from.
using System;
using System.Windows;

namespace Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework
{
    public abstract class DataProviderBase<TContainer, TObject> : IDataProvider
        where TContainer : UIElement
        where TObject : UIElement
    {
        protected DataProviderBase(string dataFormatString)
        {
            SourceDataFormat = dataFormatString;
        }

        /// <summary>The data format the drag's data is stored under.</summary>
        public string SourceDataFormat { get; private set; }

        // Set from the drag's sender objects and read back as TContainer/TObject by consumers.
        public dynamic SourceContainer { get; set; }

        public dynamic SourceObject { get; set; }

        public dynamic OriginalSourceObject { get; set; }

        public AVRDataObject DataObject { get; set; }

        public abstract event EventHandler ShowDragStatus;
        public abstract event EventHandler CloseDragStatus;

        public abstract DragDropEffects AllowedEffects { get; }

        public abstract DataProviderActions DataProviderActions { get; }

        /// <summary>Forgets the previous drag.</summary>
        public virtual void Init()
        {
            SourceContainer = null;
            SourceObject = null;
            OriginalSourceObject = null;
            DataObject = null;
        }

        public abstract bool IsSupportedContainerAndObject(bool initFlag, object dragSourceContainer, object dragSourceObject, object dragOriginalSourceObject);

        public abstract void DragSource_GiveFeedback(object sender, GiveFeedbackEventArgs e);

        public abstract void DoDragDrop_Done(DragDropEffects resultEffects);

        public abstract void SetData(ref DataObject data);

        public abstract void Unparent();
    }
}
