// Stand-in for the IDE (Teltarex Studio host): a drag source as DragManager drives it.
using System;
using System.Windows;

namespace Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework
{
    public interface IDataProvider
    {
        event EventHandler ShowDragStatus;
        event EventHandler CloseDragStatus;

        DragDropEffects AllowedEffects { get; }

        DataProviderActions DataProviderActions { get; }

        bool IsSupportedContainerAndObject(bool initFlag, object dragSourceContainer, object dragSourceObject, object dragOriginalSourceObject);

        void DragSource_GiveFeedback(object sender, GiveFeedbackEventArgs e);

        void DoDragDrop_Done(DragDropEffects resultEffects);

        void SetData(ref DataObject data);

        void Unparent();
    }
}
