/*
 * Serves as the drag source for the available-modules tree, so that a top-level module can be
 * dragged towards the selection. When IsSupportedContainerAndObject is called with initFlag true,
 * it resets the base state and stores the container, object and original source, which the later
 * checks and SetData read. SetData looks up the selected module in its project, packs its ModuleId
 * and a "name (type)" status line into an AVRDataObject, then puts this provider itself into the
 * drag data. GiveFeedback pushes the cursor position into that object for ShowDragStatus, and
 * DoDragDrop_Done raises CloseDragStatus.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModel;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework;
using Asf.Service.Interface;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.DragAndDrop
{
    [ExcludeFromCoverage]
    public class TreeViewDataProviderAddition<TContainer, TObject> : DataProviderBase<TContainer, TObject>, Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework.IDataProvider
        where TContainer : UIElement
        where TObject : UIElement
    {

        /// <summary>
        ///
        /// </summary>
        /// <param name="dataFormatString"></param>
        public TreeViewDataProviderAddition(string dataFormatString)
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
            // GetType comparison. A null original source skips this check, and a source that is
            // not a DependencyObject throws InvalidCastException at the cast above.
            if (dependencyObject != null &&
                (dependencyObject.GetType() != typeof(TextBlock) && dependencyObject.GetType() != typeof(Image)))
            {
                return false;
            }

            // Once a container is stored, the container and object arguments are ignored and only
            // the stored TreeView's selection decides. A stored container that is not a TreeView
            // always fails.
            if (SourceContainer != null)
            {
                var treeView = (SourceContainer as TreeView);
                if (treeView != null && treeView.SelectedItem != null && IsTopLevelModuleSelected())
                {
                    return true;
                }

                return false;
            }

            // When no container has been stored, the check accepts only a source container of type
            // TContainer and a source object of type TObject.
            return (dragSourceContainer is TContainer && dragSourceObject is TObject);
        }

        /// <summary>
        /// Status updates happen only after SetData has built a DataObject and a handler is
        /// attached to ShowDragStatus.
        /// </summary>
        public override void DragSource_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            if (this.ShowDragStatus != null && DataObject != null)
            {
                var point = DragAndDropUtils.Win32GetCurrentCursorPosition();
                DataObject.Point = point;
                this.ShowDragStatus(DataObject, e);
            }

            // Move and Link both keep the system cursors and mark the event handled. Any other
            // effect leaves the event arguments untouched.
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
        /// Raised regardless of resultEffects, with a null sender and empty event arguments.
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
            // Cleared first, so that a drag whose selection yields no module carries no object
            // from a previous drag, and GiveFeedback then skips the status display.
            DataObject = null;


            ModuleInfo moduleInfo = GetSelectedModuleInfo();
            if (moduleInfo != null)
            {
                // For a module named "ADC" with a null type, the status line is "ADC ()".
                var tempStatusMsg = new List<string> { string.Format("{0} ({1})", moduleInfo.ModuleName, moduleInfo.ModuleType ?? string.Empty) };
                // Save the information's list.
                DataObject = new AVRDataObject
                                 {
                                     DataTransferred = moduleInfo.ModuleId,
                                     StatusMessage = tempStatusMsg
                                 };
            }

            // The provider instance, not the module data, goes under SourceDataFormat, so a
            // consumer's GetData receives this object and can type-test it. This happens even when
            // no module was found.
            data.SetData(SourceDataFormat, this);
        }

        /// <summary>
        /// Returns null for a selection that is not a module node, a null project or an unknown
        /// module. The lookup uses both the node's module id and its content id.
        /// </summary>
        private ModuleInfo GetSelectedModuleInfo()
        {
            ModuleInfo moduleInfo = null;
            var treeView = (SourceContainer as TreeView);
            if (treeView != null && treeView.SelectedItem != null)
            {
                var selectedNode = treeView.SelectedItem as AsfModuleTreeViewModel;
                if (selectedNode != null)
                {
                    string moduleId = selectedNode.ModuleNode.ModuelId;
                    var project = selectedNode.ModuleNode.Project.GetProject();
                    if (project != null)
                    {
                        var module = project.GetModule(moduleId,selectedNode.ModuleNode.ContentId);
                        if (module != null)
                        {
                            moduleInfo = module.ModuleInfo;
                        }
                    }
                }
            }

            return moduleInfo;
        }


        /// <summary>
        /// True only for a selected AsfModuleTreeViewModel whose Parent is null, that is a root of
        /// the tree, so nested nodes below a module fail validation.
        /// </summary>
        private bool IsTopLevelModuleSelected()
        {
            bool topLevelModule = false;
            var treeView = (SourceContainer as TreeView);
            if (treeView != null && treeView.SelectedItem != null)
            {
                var selectedNode = treeView.SelectedItem as AsfModuleTreeViewModel;
                if (selectedNode != null)
                {
                    if (selectedNode.Parent == null) // Precondition - only top level items can be added
                    {
                        topLevelModule = true;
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
