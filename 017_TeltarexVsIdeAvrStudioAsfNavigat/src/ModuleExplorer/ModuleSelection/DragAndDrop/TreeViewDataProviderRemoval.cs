/*
 * Serves as the drag source for the selected-modules tree, so that a module marked removable can
 * be dragged out of the selection. When IsSupportedContainerAndObject is called with initFlag
 * true, it resets the base state and stores the container, object and original source for the
 * later checks. SetData reads the ModuleInfoWithSelectionStatus kept in the selected
 * TreeViewItem's Tag and packs the whole ModuleInfo plus a "name (type)" status line into an
 * AVRDataObject. The provider itself then goes into the drag data, while GiveFeedback and
 * DoDragDrop_Done drive the status display events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework;
using Asf.Service.Interface;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.DragAndDrop
{
    [ExcludeFromCoverage]
    public class TreeViewDataProviderRemoval<TContainer, TObject> : DataProviderBase<TContainer, TObject>, Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework.IDataProvider
        where TContainer : UIElement
        where TObject : UIElement
    {

        /// <summary>
        ///
        /// </summary>
        /// <param name="dataFormatString"></param>
        public TreeViewDataProviderRemoval(string dataFormatString)
            : base(dataFormatString)
        {
        }

        #region IDataProvider Members

        public override event EventHandler ShowDragStatus;
        public override event EventHandler CloseDragStatus;

        public override DragDropEffects AllowedEffects
        {
            get { return DragDropEffects.Move | DragDropEffects.Link; }
        }

        public override DataProviderActions DataProviderActions
        {
            get { return (DataProviderActions.Csv | DataProviderActions.Text | DataProviderActions.Xml); }
        }

        /// <summary>
        /// With initFlag false the stored state from an earlier call is kept, and only the
        /// validation runs.
        /// </summary>
        public override bool IsSupportedContainerAndObject(bool initFlag, object dragSourceContainer, object dragSourceObject, object dragOriginalSourceObject)
        {
            if (initFlag)
            {
                Init();
                SourceContainer = dragSourceContainer;
                SourceObject = dragSourceObject;
                OriginalSourceObject = dragOriginalSourceObject;
            }

            return ValidateDragOperation(dragSourceContainer, dragSourceObject, dragOriginalSourceObject);
        }

        /// <summary>
        /// Check the criteria for a valid drag operation
        /// </summary>
        /// <param name="dragSourceContainer"></param>
        /// <param name="dragSourceObject"></param>
        /// <param name="dragOriginalSourceObject"></param>
        /// <returns></returns>
        private bool ValidateDragOperation(object dragSourceContainer, object dragSourceObject, object dragOriginalSourceObject)
        {
            //Do not allow while draggging a real text or image
            var dependencyObject = (DependencyObject)dragOriginalSourceObject;
            // The hit element must be exactly a TextBlock or an Image, so derived types fail the
            // comparison. A null original source skips the check, and a source that is not a
            // DependencyObject throws InvalidCastException at the cast above.
            if (dependencyObject != null &&
                (dependencyObject.GetType() != typeof(TextBlock) && dependencyObject.GetType() != typeof(Image)))
            {
                return false;
            }

            // Once a container is stored, only the stored TreeView's selection and its removable
            // flag decide, whatever container and object are passed in.
            if (SourceContainer != null)
            {
                var treeView = (SourceContainer as TreeView);
                if (treeView != null && treeView.SelectedItem != null && IsTopLevelModuleSelected())
                {
                    return true;
                }

                return false;
            }

            // Without a stored container, the check accepts only a container of type TContainer
            // and an object of type TObject.
            return (dragSourceContainer is TContainer && dragSourceObject is TObject);
        }

        /// <summary>
        /// The status display is updated only after SetData has produced a DataObject and a
        /// ShowDragStatus handler is attached.
        /// </summary>
        public override void DragSource_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            if (this.ShowDragStatus != null && DataObject != null)
            {
                var point = DragAndDropUtils.Win32GetCurrentCursorPosition();
                DataObject.Point = point;
                this.ShowDragStatus(DataObject, e);
            }

            // Move and Link keep the system cursors and mark the event handled. Other effects
            // leave the arguments untouched.
            if (e.Effects == DragDropEffects.Move)
            {
                e.UseDefaultCursors = true;
                e.Handled = true;
                return;
            }

            if (e.Effects == DragDropEffects.Link)
            {
                e.UseDefaultCursors = true;
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Closes the status display regardless of resultEffects.
        /// </summary>
        public override void DoDragDrop_Done(DragDropEffects resultEffects)
        {
            if (this.CloseDragStatus != null)
            {
                this.CloseDragStatus(null, new EventArgs());
            }
        }

        public override void SetData(ref DataObject data)
        {
            // Reset first, so that a non-removable selection leaves no data object from an earlier
            // drag.
            DataObject = null;


            ModuleInfo moduleInfo = GetSelectedModuleInfo();
            if (moduleInfo != null)
            {
                // A module named "ADC" with a null type yields the status line "ADC ()".
                var tempStatusMsg = new List<string> { string.Format("{0} ({1})", moduleInfo.ModuleName, moduleInfo.ModuleType ?? string.Empty) };
                // Save the information's list.
                DataObject = new AVRDataObject
                                 {
                                     DataTransferred = moduleInfo,
                                     StatusMessage = tempStatusMsg
                                 };
            }

            // The provider itself is stored under SourceDataFormat, even when no module was found,
            // so consumers can type-test the dragged object.
            data.SetData(SourceDataFormat, this);
        }

        /// <summary>
        /// Returns the ModuleInfo only when the selected item is a TreeViewItem whose Tag is a
        /// ModuleInfoWithSelectionStatus with CanRemoveFromSelection set; otherwise it returns
        /// null.
        /// </summary>
        private ModuleInfo GetSelectedModuleInfo()
        {
            ModuleInfo moduleInfo = null;
            var treeView = (SourceContainer as TreeView);
            if (treeView != null && treeView.SelectedItem != null)
            {
                var selectedNode = treeView.SelectedItem as TreeViewItem;
                if (selectedNode != null)
                {
                    ModuleInfoWithSelectionStatus moduleInfoWithStatus = selectedNode.Tag as ModuleInfoWithSelectionStatus;
                    if(moduleInfoWithStatus != null && moduleInfoWithStatus.CanRemoveFromSelection)
                    {
                        moduleInfo = moduleInfoWithStatus.ModuleInfo;
                    }
                }
            }

            return moduleInfo;
        }


        /// <summary>
        /// Despite the name, the result is the CanRemoveFromSelection flag of the selected item's
        /// Tag. A selection that is not a TreeViewItem, or a Tag of another type, gives false.
        /// </summary>
        private bool IsTopLevelModuleSelected()
        {
            bool topLevelModule = false;
            var treeView = (SourceContainer as TreeView);
            if (treeView != null && treeView.SelectedItem != null)
            {
                var selectedNode = treeView.SelectedItem as TreeViewItem;
                if (selectedNode != null)
                {
                    ModuleInfoWithSelectionStatus moduleInfoWithStatus = selectedNode.Tag as ModuleInfoWithSelectionStatus;
                    if (moduleInfoWithStatus != null)
                    {
                        topLevelModule = moduleInfoWithStatus.CanRemoveFromSelection;
                    }
                }

            }

            return topLevelModule;
        }

        #endregion

        #region IDataTrait Members

        /// <summary>
        /// Passes the source object cast to TObject, which is null if it is some other type, and
        /// discards the result.
        /// </summary>
        public override void Unparent()
        {
            DragAndDropUtils.FindParentControlExcludingMe<TContainer>((SourceObject as TObject));
        }

        #endregion
    }
}
