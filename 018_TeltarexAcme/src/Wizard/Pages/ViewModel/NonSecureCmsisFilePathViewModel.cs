/*
 * Collects the paths of three files, a veneer header, a library and a linker script, each chosen
 * through an open-file dialog, plus an adding mode for each file that starts as Overwrite. Every
 * property setter raises PropertyChanged so bound controls update. When a browse picks an existing
 * file, the class checks whether all three paths are filled and, if they are, raises
 * RefreshAllModels. GetNonsecureToolchainFiles turns the paths into NonsecureCmsisFilesPathInfo
 * entries, or returns an empty list while any path is missing. Dialog start folders come from
 * paths already chosen and then from the current project directory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Windows.Input;
using Acme.DataModel.Model;
using Teltarex.Acme.Utils.ViewModelUtils;
using Teltarex.Studio.Framework;

namespace Teltarex.Acme.Wizard.Pages.ViewModel
{
    public class NonSecureCmsisFilePathViewModel : INotifyPropertyChanged
    {
        public DialogResult DialogResult;

        private const string ZipFileFilter = @"Teltarex Start Files (.atzip)|*.atzip";
        /// <summary>
        /// Each filter is display text, a bar, then semicolon-separated patterns; the library
        /// filter accepts both .lib and .a files.
        /// </summary>
        private const string HeaderFileFilter = @"veneer_header_file (.h)|*.h";
        private const string LinkerFileFilter = @"project_linker_script (.ld)|*.ld";
        private const string LibraryFileFilter = @"secure_project_library (.lib,.a)|*.lib;*.a";

        /// <summary>
        /// This is called each time a start folder is needed, so it gives the project directory at
        /// that moment, not at construction.
        /// </summary>
        private readonly Func<string> _getCurrentProjectDirectory;
        private string _headerFilePath = string.Empty;
        private string _libraryFilePath = string.Empty;
        private string _linkerScriptFilePath = string.Empty;
        /// <summary>
        /// The backing ints hold AddFileMode values cast to int; the constructor sets all three to
        /// Overwrite through the setters, which raises PropertyChanged for each.
        /// </summary>
        private int _selectedHeaderFileAddingMode = 0;
        private int _selectedLibraryFileAddingMode = 0;
        private int _selectedLinkerScriptFileAddingMode =0;

        private bool _showNonSecuredFilesusercontrol = false;
        /// <summary>
        /// These are folder names tried as siblings of a chosen file's folder when picking a start
        /// directory, one for each file kind.
        /// </summary>
        private const string HeaderLookupDirectory = @"trustzone";
        private const string LibraryLookupDirectory = @"Debug";
        private const string LinkerScriptLookupDirectory = @"Device_Startup";

        public NonSecureCmsisFilePathViewModel(Func<string> getCurrentprojectDirectory)
        {
            _getCurrentProjectDirectory = getCurrentprojectDirectory;
            HeaderBrowseButtonClick = new RelayCommand<EventArgs>(HeaderBrowseButtonClickHandler);
            LibraryBrowseButtonClick = new RelayCommand<EventArgs>(LibraryBrowseButtonClickHandler);
            LinkerScriptButtonBrowseButtonClick = new RelayCommand<EventArgs>(LinkerScriptBrowseButtonClickHandler);
            SelectedHeaderFileAddingMode = (int)AddFileMode.Overwrite;
            SelectedLibraryFileAddingMode = (int)AddFileMode.Overwrite;
            SelectedLinkerScriptFileAddingMode = (int)AddFileMode.Overwrite;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public ICommand HeaderBrowseButtonClick { get; set; }
        public ICommand LibraryBrowseButtonClick { get; set; }
        public ICommand LinkerScriptButtonBrowseButtonClick { get; set; }

        /// <summary>
        /// Subscribers get no arguments and must read the path properties themselves.
        /// </summary>
        public delegate void CallRefreshModels();

        public event CallRefreshModels RefreshAllModels;

        public string HeaderFilePath
        {
            get { return _headerFilePath; }
            set
            {
                _headerFilePath = value;
                OnPropertyChanged("HeaderFilePath");
            }
        }

        public bool ShowNonSecuredFilesusercontrol
        {
            get { return _showNonSecuredFilesusercontrol; }
            set
            {
                _showNonSecuredFilesusercontrol = value;
                OnPropertyChanged("ShowNonSecuredFilesusercontrol");
            }
        }

        public string LibraryFilePath
        {
            get { return _libraryFilePath; }
            set
            {
                _libraryFilePath = value;
                OnPropertyChanged("LibraryFilePath");
            }
        }

        public string LinkerScriptFilePath
        {
            get { return _linkerScriptFilePath; }
            set
            {
                _linkerScriptFilePath = value;
                OnPropertyChanged("LinkerScriptFilePath");
            }
        }

        public int SelectedHeaderFileAddingMode
        {
            get { return _selectedHeaderFileAddingMode; }
            set
            {
                _selectedHeaderFileAddingMode = value;
                OnPropertyChanged("SelectedHeaderFileAddingMode");
            }
        }

        public int SelectedLibraryFileAddingMode
        {
            get { return _selectedLibraryFileAddingMode; }
            set
            {
                _selectedLibraryFileAddingMode = value;
                OnPropertyChanged("SelectedLibraryFileAddingMode");
            }
        }

        public int SelectedLinkerScriptFileAddingMode
        {
            get { return _selectedLinkerScriptFileAddingMode; }
            set
            {
                _selectedLinkerScriptFileAddingMode = value;
                OnPropertyChanged("SelectedLinkerScriptFileAddingMode");
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The refresh fires only once all three paths are non-blank, so the first two picks raise
        /// nothing, and every later successful pick raises it again.
        /// </summary>
        private void checkIfNonsecureFilesAddedAndTriggerCallback()
        {
            if (!string.IsNullOrWhiteSpace(HeaderFilePath) &&
                !string.IsNullOrWhiteSpace(LibraryFilePath) &&
                !string.IsNullOrWhiteSpace(LinkerScriptFilePath))
            {
                CallRefreshCallback();
            }
        }

        /// <summary>
        /// Returns either all three entries in header, library, linker script order, or none. The
        /// bool argument is true only when that file's mode equals Overwrite, so any other mode
        /// gives false.
        /// </summary>
        public List<NonsecureCmsisFilesPathInfo> GetNonsecureToolchainFiles()
        {
            var nonSecureFilelist = new List<NonsecureCmsisFilesPathInfo>();
            if (!string.IsNullOrWhiteSpace(HeaderFilePath) &&
                !string.IsNullOrWhiteSpace(LibraryFilePath) &&
                !string.IsNullOrWhiteSpace(LibraryFilePath) &&
                !string.IsNullOrWhiteSpace(LinkerScriptFilePath))
            {
                var headerFile = new NonsecureCmsisFilesPathInfo( @"HeaderFile", HeaderFilePath, SelectedHeaderFileAddingMode == (int)AddFileMode.Overwrite);
                var libraryFile = new NonsecureCmsisFilesPathInfo( @"LibraryFile", LibraryFilePath, SelectedLibraryFileAddingMode == (int)AddFileMode.Overwrite);
                var linkerScriptFile = new NonsecureCmsisFilesPathInfo( @"LinkerScriptFile", LinkerScriptFilePath, SelectedLinkerScriptFileAddingMode == (int)AddFileMode.Overwrite);

                nonSecureFilelist.Add(headerFile);
                nonSecureFilelist.Add(libraryFile);
                nonSecureFilelist.Add(linkerScriptFile);
            }
            return nonSecureFilelist;
        }

        /// <summary>
        /// Start folder for a file kind that has no path yet. It takes the folder of the first
        /// non-blank path in library, header, linker order, then switches to the sibling folder
        /// named by directoryHint if it exists. Example: a library at C:\p\Debug\s.a with the hint
        /// trustzone gives C:\p\Debug, then C:\p\trustzone if that folder exists, otherwise
        /// C:\p\Debug.
        /// </summary>
        private string ComputeInitialDirectory( string directoryHint)
        {
            var initialDirectory = string.Empty;
            if (!string.IsNullOrWhiteSpace(LibraryFilePath))
                initialDirectory = Path.GetDirectoryName(LibraryFilePath);
            else if(!string.IsNullOrWhiteSpace(HeaderFilePath))
                initialDirectory = Path.GetDirectoryName(HeaderFilePath);
            else if (!string.IsNullOrWhiteSpace(LinkerScriptFilePath))
                initialDirectory = Path.GetDirectoryName(LinkerScriptFilePath);

            if (!string.IsNullOrWhiteSpace(initialDirectory))
            {
                 var preferredInitialDir = Path.Combine(Directory.GetParent(initialDirectory).FullName,directoryHint);
                if (Directory.Exists(preferredInitialDir))
                {
                    initialDirectory = preferredInitialDir;
                }
            }
            else
            {
                // With no files chosen, it uses the folder part of the project directory value; if
                // that value is blank, the result stays empty.
                if (!string.IsNullOrWhiteSpace(_getCurrentProjectDirectory()))
                    initialDirectory = Path.GetDirectoryName(_getCurrentProjectDirectory());
            }
            return initialDirectory;
        }

        /// <summary>
        /// Shows a modal open-file dialog; a cancel returns an empty string, which the handlers
        /// treat as no change.
        /// </summary>
        private string GetFileFromUser( string filter, string initialDirectory)
        {
            var dialog = new OpenFileDialog
            {
                Filter = filter,
                InitialDirectory = initialDirectory
            };

            return dialog.ShowDialog() == DialogResult.OK
                ? dialog.FileName
                : string.Empty;

        }

        private void HeaderBrowseButtonClickHandler(EventArgs obj)
        {
            // A header that is already chosen reopens in its own folder; otherwise the shared
            // lookup runs with the trustzone hint.
            var initialDirectory = !string.IsNullOrWhiteSpace(HeaderFilePath) ? Path.GetDirectoryName(HeaderFilePath) : ComputeInitialDirectory(HeaderLookupDirectory);
            var path = GetFileFromUser( HeaderFileFilter, initialDirectory);
            // A cancelled dialog or a path that does not exist keeps the current value and fires
            // no refresh.
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                HeaderFilePath = path;
                checkIfNonsecureFilesAddedAndTriggerCallback();
            }
        }

        private void LibraryBrowseButtonClickHandler(EventArgs obj)
        {
            // Same flow as the header, but the lookup hint is Debug.
            var initialDirectory = !string.IsNullOrWhiteSpace(LibraryFilePath) ? Path.GetDirectoryName(LibraryFilePath) : ComputeInitialDirectory(LibraryLookupDirectory);
            var path = GetFileFromUser( LibraryFileFilter, initialDirectory);
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                LibraryFilePath = path;
                checkIfNonsecureFilesAddedAndTriggerCallback();
            }
        }

        private void LinkerScriptBrowseButtonClickHandler(EventArgs obj)
        {
            // Same flow again, with Device_Startup as the lookup hint.
            var initialDirectory = !string.IsNullOrWhiteSpace(LinkerScriptFilePath) ? Path.GetDirectoryName(LinkerScriptFilePath) : ComputeInitialDirectory(LinkerScriptLookupDirectory);
            var path = GetFileFromUser( LinkerFileFilter, initialDirectory);
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                LinkerScriptFilePath = path;
                checkIfNonsecureFilesAddedAndTriggerCallback();
            }
        }

        private void CallRefreshCallback()
        {
            // With no subscribers, the null check skips the call; otherwise each handler runs
            // synchronously on the caller's thread.
            if (RefreshAllModels != null)
                RefreshAllModels();
        }
    }
}
