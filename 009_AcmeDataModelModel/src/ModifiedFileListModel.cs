/*
 * Models a list of modified files that the user marks either to overwrite or to keep. Each item
 * tracks its selection and raises PropertyChanged when it is set. The list model splits items into
 * two lists by that selection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace Acme.DataModel.Model
{
    public class ModifiedFileListModel
    {
        private List<ModifiedFileItem> _modifiedFileListItem;

        public ModifiedFileListModel(List<ModifiedFileItem> modifiedFileList)
        {
            // The caller's list is held by reference, so changes made to it later show up in every
            // property.
            this._modifiedFileListItem = modifiedFileList;
        }

        public List<ModifiedFileItem> ModifiedFileList
        {
            get { return this._modifiedFileListItem; }
        }

        public List<ModifiedFileItem> FileListToOverwrite
        {
            get
            {
                // A new list is built on each get. Selected items are overwritten and unselected
                // ones are kept, so together the two lists cover all items exactly once.
                return ModifiedFileList.Where(modifiedFile => modifiedFile.IsSelected).ToList();
            }
        }

        public List<ModifiedFileItem> FileListToKeep
        {
            get
            {
                return ModifiedFileList.Where(modifiedFile => !modifiedFile.IsSelected).ToList();
            }
        }
    }

    public class ModifiedFileItem : INotifyPropertyChanged
    {
        string _name;
        bool _isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public ModifiedFileItem(string fileName, bool isConfigFile)
        {
            _name = fileName;
            IsConfigFile = isConfigFile;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string DisplayName
        {
            get
            {
                // Example: a config file named "src\\conf.h" is shown as "config/conf.h". Other
                // files, or empty names, are shown exactly as stored.
                if ((this.IsConfigFile) && (!string.IsNullOrEmpty(this.Name)))
                {
                    string fileName = Path.GetFileName(this.Name);
                    // Path.Combine may use a backslash, so backslashes are replaced to give a
                    // forward-slash display path.
                    return Path.Combine("config", fileName).Replace("\\", "/");
                }
                return this.Name;
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                // The event is raised on every assignment, even when the value does not change.
                // Name changes raise no event.
                OnPropertyChanged("IsSelected");
            }
        }

        public bool IsConfigFile { get; private set; }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe made between the null
            // check and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler pp = PropertyChanged;
            if (pp != null)
            {
                pp(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
