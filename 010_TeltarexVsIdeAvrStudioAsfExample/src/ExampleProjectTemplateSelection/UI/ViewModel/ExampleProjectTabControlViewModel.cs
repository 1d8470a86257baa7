/*
 * Holds the tabs of the example project list for the selection view model. There is a single "All
 * Projects" tab, selected from the start. Refresh and UpdateCount forward to the selected tab's
 * ReloadContent and UpdateCount.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel
{
    public class ExampleProjectTabControlViewModel
    {
        private readonly ExampleProjectSelectionViewModel
            _hostExampleProjectControlViewModel;

        public ObservableCollection<ExampleProjectTabItemModel> Tabs { get; set; }

        private ExampleProjectTabItemModel _selectedItemModel;

        public ExampleProjectTabItemModel SelectedItemModel
        {
            get { return _selectedItemModel; }
            set
            {
                // Assigning a tab reloads its content immediately. The constructor sets the field
                // directly, so the first tab is not reloaded when it is built.
                _selectedItemModel = value;
                _selectedItemModel.ReloadContent();
            }
        }

        public ExampleProjectTabControlViewModel(ExampleProjectSelectionViewModel hostModel)
        {
            _hostExampleProjectControlViewModel = hostModel;
            Tabs = new ObservableCollection<ExampleProjectTabItemModel>
            {
                new AllExampleProjectTabViewItemModel(_hostExampleProjectControlViewModel)
                {
                    Header = "All Projects"
                }
            };
            
            _selectedItemModel = Tabs.First();
        }

        internal void Refresh(object sender, EventArgs e)
        {
            _selectedItemModel.ReloadContent();
        }

        internal void UpdateCount(object sender, EventArgs e)
        {
            _selectedItemModel.UpdateCount();
        }
    }
}
