/*
 * Connects the editor window's controls to one snippet library. The scope, language and type combo
 * boxes decide which library entries Refresh puts in the list. ShowCurrent copies the selected
 * snippet into the text boxes and the code editor, and Edited writes text box changes back to it.
 * The updating flag marks changes made by the code, so these handlers do not echo them back.
 * Button actions change the library's list and then refresh, and closing the window with OK saves
 * the library.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ICSharpCode.AvalonEdit;

namespace VASnippetEditor
{
    /// <summary>
    /// Joins the editor window's controls to the snippet library: the scope, language and type lists choose
    /// which snippets are listed, the text boxes and the code editor edit the selected one, the buttons add,
    /// cut, copy, paste, delete, move and sort snippets and insert reserved strings. OK saves the library.
    /// </summary>
    internal class SnippetsManager
    {
        private static readonly string[] reservedStrings = { "$end$", "$selected$", "$clipboard$", "$date$", "$time$" };
        private readonly SnippetLibrary library = new SnippetLibrary();
        private readonly ObservableCollection<SnippetFilter> filters = new ObservableCollection<SnippetFilter>();
        /// <summary>
        /// When set, only the languages up to Basic in the enum (C++, C# and Basic) are offered.
        /// </summary>
        private readonly bool primaryLanguagesOnly;
        private ListBox list;
        private ComboBox cbScope, cbLanguage, cbType;
        private ToggleButton btnInsertRs;
        private HLTextBox txtTitle, txtShortcut, txtSpecialShortcut, txtDescription;
        private TextEditor editor;
        private Button btnCut, btnCopy, btnDelete, btnUp, btnDown, btnUserInput;
        /// <summary>
        /// A private copy of a snippet used for cut, copy and paste; the system clipboard is not
        /// involved.
        /// </summary>
        private Snippet clipboard;
        /// <summary>
        /// True while the code itself sets controls, so the selection and text handlers skip their
        /// work and option changes are not stored.
        /// </summary>
        private bool updating;
        private bool warningsEnabled;

        public SnippetsManager(bool primaryLanguagesOnly)
        {
            this.primaryLanguagesOnly = primaryLanguagesOnly;
        }

        /// <summary>The list shows the library's order (changed by move and sort) instead of the type's order.</summary>
        public bool UserSortingEnabled { get; set; }

        public bool WarningsEnabled
        {
            get { return warningsEnabled; }
            set { warningsEnabled = value; UpdateWarnings(); }
        }

        public void Attach(Window window, KBCommandManager kbMan, ListBox snippetsList, ComboBox scope, ComboBox language, ComboBox type,
            Button btnNew, Button btnCut, Button btnCopy, Button btnPaste, Button btnDelete, ToggleButton btnInsertRs,
            Button btnUp, Button btnDown, Button btnSort, HLTextBox title, HLTextBox shortcut, HLTextBox specialShortcut, HLTextBox description,
            Button btnUserInput, TextEditor textEditor, Button btnUndo, Button btnRedo,
            CheckBox lineNumbers, CheckBox columnIndicator, CheckBox unprintables, CheckBox wordWrap)
        {
            list = snippetsList; cbScope = scope; cbLanguage = language; cbType = type; this.btnInsertRs = btnInsertRs;
            txtTitle = title; txtShortcut = shortcut; txtSpecialShortcut = specialShortcut; txtDescription = description; editor = textEditor;
            this.btnCut = btnCut; this.btnCopy = btnCopy; this.btnDelete = btnDelete; this.btnUp = btnUp; this.btnDown = btnDown; this.btnUserInput = btnUserInput;

            cbLanguage.ItemsSource = GetAvailableLanguages();
            cbType.ItemsSource = filters;
            // When the user changes scope, language or type, the user order is dropped and the
            // list returns to the type's own order.
            SelectionChangedEventHandler listChanged = (s, e) => { if (!updating) { UserSortingEnabled = false; Refresh(null); } };
            cbScope.SelectionChanged += listChanged;
            cbLanguage.SelectionChanged += listChanged;
            cbType.SelectionChanged += listChanged;
            list.SelectionChanged += (s, e) => ShowCurrent();

            TextChangedEventHandler edited = (s, e) => Edited();
            foreach (TextBox box in new TextBox[] { title, shortcut, specialShortcut, description }) box.TextChanged += edited;

            // A new snippet goes into the library just after the selected one, or at the end when
            // nothing is selected, and then becomes the selection.
            btnNew.Click += (s, e) => Current = AddNewSnippet(CurrentScope, CurrentLanguage, InsertIndex());
            btnCopy.Click += (s, e) => clipboard = Copy(Current);
            // Cut stores a copy before deleting, so the clipboard still holds the content after
            // the original is gone.
            btnCut.Click += (s, e) => { clipboard = Copy(Current); Delete(); };
            btnPaste.Click += (s, e) => Paste();
            btnDelete.Click += (s, e) => Delete();
            btnUp.Click += (s, e) => Move(-1);
            btnDown.Click += (s, e) => Move(1);
            btnSort.Click += (s, e) => Sort();
            btnInsertRs.Click += (s, e) => ShowRSMenu();
            // Inserts $input$ and then selects 5 characters starting at offset 1, which are the
            // letters between the dollar signs.
            btnUserInput.Click += (s, e) => Insert("$input$", 1, 5);
            btnUndo.Click += (s, e) => editor.Undo();
            btnRedo.Click += (s, e) => editor.Redo();

            EditorOption(lineNumbers, "ShowLineNumbers", on => editor.ShowLineNumbers = on);
            EditorOption(columnIndicator, "ShowColumnIndicator", on => editor.ShowColumnRuler = on);
            EditorOption(unprintables, "ShowUnprintables", on => editor.ShowUnprintables = on);
            EditorOption(wordWrap, "WordWrap", on => editor.WordWrap = on);

            window.Closed += (s, e) =>
            {
                // Only a close through OK saves; any other close leaves the files unchanged and
                // drops the edits kept in memory.
                if ((window as MainWindow)?.ResultButton == MessageBoxResult.OK) library.Save();
            };
            ShowCurrent();
        }

        /// <summary>
        /// Every check box passed to EditorOption, each tagged with its setting name, so
        /// ApplyRegistrySettings can reload them all.
        /// </summary>
        private CheckBox[] optionBoxes = new CheckBox[0];

        private void EditorOption(CheckBox box, string setting, Action<bool> apply)
        {
            optionBoxes = optionBoxes.Concat(new[] { box }).ToArray();
            box.Tag = setting;
            RoutedEventHandler changed = (s, e) =>
            {
                apply(box.IsChecked == true);
                // The editor follows every change, but only user changes are stored, because
                // loading the saved values sets updating.
                if (!updating) AppSettings.SetDialogSetting(setting, box.IsChecked == true);
            };
            box.Checked += changed;
            box.Unchecked += changed;
        }

        /// <summary>Sets the editor options as the user left them.</summary>
        public void ApplyRegistrySettings()
        {
            updating = true;
            foreach (CheckBox box in optionBoxes)
            {
                // Changing IsChecked raises Checked or Unchecked, which applies the value to the
                // editor; a missing setting reads as false.
                box.IsChecked = AppSettings.GetDialogSetting((string)box.Tag, false);
            }
            updating = false;
        }

        public void AddFilter(SnippetFilter filter)
        {
            filters.Add(filter);
            // The first filter added becomes the selection, which raises SelectionChanged and
            // refreshes the list.
            if (cbType.SelectedIndex < 0) cbType.SelectedIndex = 0;
        }

        public int GetFilterIndex<T>() where T : SnippetFilter
        {
            // Returns -1 when no filter of that type was added, since IndexOf finds no null entry.
            return filters.IndexOf(filters.OfType<T>().FirstOrDefault());
        }

        public Snippet.Language[] GetAvailableLanguages()
        {
            return Enum.GetValues(typeof(Snippet.Language)).Cast<Snippet.Language>()
                .Where(l => l != Snippet.Language.End && (!primaryLanguagesOnly || l <= Snippet.Language.Basic)).ToArray();
        }

        public void LoadSnippets(string folder, string scopeName)
        {
            library.Load(folder, (Snippet.Scope)Enum.Parse(typeof(Snippet.Scope), scopeName));
            updating = true;
            // Offers only the scopes loaded so far; updating stops the replaced items from
            // triggering a refresh.
            cbScope.ItemsSource = Enum.GetValues(typeof(Snippet.Scope)).Cast<Snippet.Scope>().Where(library.HasScope).ToArray();
            updating = false;
        }

        /// <summary>
        /// With no selection, Private is used, and for language the first offered language.
        /// </summary>
        private Snippet.Scope CurrentScope => cbScope.SelectedItem as Snippet.Scope? ?? Snippet.Scope.Private;

        private Snippet.Language CurrentLanguage => cbLanguage.SelectedItem as Snippet.Language? ?? GetAvailableLanguages()[0];

        public void SetScopeLanguageFilter(Snippet.Scope scope, Snippet.Language language, int filterIndex, bool selectFirst)
        {
            updating = true;
            cbScope.SelectedItem = scope;
            cbLanguage.SelectedItem = language;
            // An index out of range, such as -1 from GetFilterIndex, falls back to the first
            // filter.
            cbType.SelectedIndex = filterIndex >= 0 && filterIndex < filters.Count ? filterIndex : 0;
            updating = false;
            Refresh(null);
            // Refresh with null leaves no selection, so with selectFirst a non-empty list starts
            // on its first snippet.
            if (selectFirst && list.Items.Count > 0 && list.SelectedIndex < 0) list.SelectedIndex = 0;
        }

        private void Refresh(Snippet select)
        {
            SnippetFilter filter = cbType.SelectedItem as SnippetFilter;
            // In user order, the library's order is kept and the type only filters; otherwise the
            // type also sorts. This keeps the positions from a move or sort visible.
            list.ItemsSource = UserSortingEnabled
                ? library.Filter(CurrentScope, CurrentLanguage, null).Where(s => filter == null || filter.Matches(s)).ToList()
                : library.Filter(CurrentScope, CurrentLanguage, filter);
            // Selecting a snippet that is not in the new list leaves nothing selected.
            list.SelectedItem = select;
        }

        /// <summary>The index of the selected snippet in the list.</summary>
        public int BranchNode
        {
            get { return list.SelectedIndex; }
            // The value is clamped to the last item; an empty list gives -1, which clears the
            // selection.
            set { list.SelectedIndex = Math.Min(value, list.Items.Count - 1); }
        }

        public Snippet Current
        {
            get { return list.SelectedItem as Snippet; }
            set
            {
                // A snippet outside the shown list, such as a new one while a narrowing type is
                // chosen, switches the view to its scope, its language and the first type so that
                // it can be shown.
                if (value != null && !list.Items.Contains(value))
                {
                    UserSortingEnabled = false;
                    SetScopeLanguageFilter(value.SnippetScope, value.SnippetLanguage, 0, false);
                }
                Refresh(value);
            }
        }

        private int InsertIndex()
        {
            // The position right after the selected snippet in the library's full list, not in the
            // filtered list. For example, a selection at library index 4 gives 5; -1 means append.
            return Current == null ? -1 : library.Snippets.IndexOf(Current) + 1;
        }

        public Snippet AddNewSnippet(Snippet.Scope scope, Snippet.Language language, int index)
        {
            Snippet snippet = new Snippet { SnippetScope = scope, SnippetLanguage = language, Title = Snippet.DefaultTitle, IsNew = true };
            // Indexes out of range, -1 included, append at the end.
            library.Snippets.Insert(index < 0 || index > library.Snippets.Count ? library.Snippets.Count : index, snippet);
            return snippet;
        }

        private static Snippet Copy(Snippet snippet)
        {
            // Scope, language and the new flag are not copied, so a pasted snippet takes the scope
            // and language of the current view. Only the code text is copied, not its undo
            // history.
            return snippet == null ? null : new Snippet { Title = snippet.Title, Shortcut = snippet.Shortcut, SpecialShortcut = snippet.SpecialShortcut,
                Description = snippet.Description, Code = snippet.Code };
        }

        private void Paste()
        {
            if (clipboard == null) return;
            Snippet snippet = AddNewSnippet(CurrentScope, CurrentLanguage, InsertIndex());
            Snippet copy = Copy(clipboard);
            snippet.Title = copy.Title; snippet.Shortcut = copy.Shortcut; snippet.SpecialShortcut = copy.SpecialShortcut;
            snippet.Description = copy.Description; snippet.Code = copy.Code;
            // Assigning Code recorded an undo step; clearing it makes the pasted text the first
            // state that undo can return to.
            snippet.CodeDocument.UndoStack.ClearAll();
            Current = snippet;
        }

        private void Delete()
        {
            Snippet snippet = Current;
            if (snippet == null) return;
            int index = list.SelectedIndex;
            library.Snippets.Remove(snippet);
            Refresh(null);
            // Keeps the same list position so the next snippet gets selected. Deleting the last
            // snippet selects the new last one, and an empty list selects nothing.
            BranchNode = Math.Min(index, list.Items.Count - 1);
        }

        /// <summary>Swaps the snippet with its neighbour in the list, in the library's order.</summary>
        private void Move(int step)
        {
            Snippet snippet = Current;
            // The neighbour is taken from the shown list, so in the library it may lie several
            // places away, past other scopes, languages or filtered-out snippets. Only these two
            // snippets swap places.
            int index = list.SelectedIndex + step;
            if (snippet == null || index < 0 || index >= list.Items.Count) return;
            Snippet other = (Snippet)list.Items[index];
            int a = library.Snippets.IndexOf(snippet), b = library.Snippets.IndexOf(other);
            library.Snippets[a] = other;
            library.Snippets[b] = snippet;
            // Switches to user order so the list shows the swapped library order rather than the
            // type's sort.
            UserSortingEnabled = true;
            Refresh(snippet);
        }

        private void Sort()
        {
            Snippet[] sorted = library.Filter(CurrentScope, CurrentLanguage, new SF_AllByTitle()).ToArray();
            // Collects, in ascending order, the library slots held by this scope's and language's
            // snippets, and writes the title-sorted snippets back into those slots. Other snippets
            // keep their places. For example, slots 2, 5 and 7 holding B, C and A end up holding
            // A, B and C.
            int[] places = sorted.Select(s => library.Snippets.IndexOf(s)).OrderBy(i => i).ToArray();
            for (int i = 0; i < places.Length; i++) library.Snippets[places[i]] = sorted[i];
            UserSortingEnabled = true;
            Refresh(Current);
        }

        private void ShowCurrent()
        {
            Snippet snippet = Current;
            // Setting updating stops the TextChanged handlers from writing these values back into
            // the snippet.
            updating = true;
            txtTitle.Text = snippet?.Title ?? string.Empty;
            txtShortcut.Text = snippet?.Shortcut ?? string.Empty;
            txtSpecialShortcut.Text = snippet?.SpecialShortcut ?? string.Empty;
            txtDescription.Text = snippet?.Description ?? string.Empty;
            // The editor works on the snippet's own document, so code changes reach the snippet
            // directly, without going through Edited.
            editor.Document = snippet?.CodeDocument;
            updating = false;
            foreach (UIElement element in new UIElement[] { txtTitle, txtShortcut, txtSpecialShortcut, txtDescription, editor, btnInsertRs, btnUserInput, btnCut, btnCopy, btnDelete, btnUp, btnDown })
            {
                // When nothing is selected, the edit fields and the buttons that act on a
                // selection are disabled.
                element.IsEnabled = snippet != null;
            }
            UpdateWarnings();
        }

        private void Edited()
        {
            Snippet snippet = Current;
            if (updating || snippet == null) return;
            snippet.Title = txtTitle.Text;
            snippet.Shortcut = txtShortcut.Text;
            snippet.SpecialShortcut = txtSpecialShortcut.Text;
            snippet.Description = txtDescription.Text;
            // Redraws the item texts, since ToString shows both the title and the shortcut.
            list.Items.Refresh();
            UpdateWarnings();
        }

        /// <summary>Marks a shortcut that another snippet of the same scope and language has.</summary>
        private void UpdateWarnings()
        {
            // Skipped until Attach has set the text boxes, because WarningsEnabled may be set
            // earlier.
            if (txtShortcut != null) txtShortcut.Highlighted = warningsEnabled && Current != null && library.HasDuplicateShortcut(Current);
        }

        public ContextMenu CreateRSContextMenu()
        {
            ContextMenu menu = new ContextMenu();
            foreach (string reserved in reservedStrings)
            {
                MenuItem item = new MenuItem { Header = reserved };
                // The whole string is selected after it is inserted, so typing replaces it.
                item.Click += (s, e) => Insert(reserved, 0, reserved.Length);
                menu.Items.Add(item);
            }
            // Unchecks the toggle button when the menu closes, whether or not an item was chosen.
            menu.Closed += (s, e) => btnInsertRs.IsChecked = false;
            return menu;
        }

        private void ShowRSMenu()
        {
            ContextMenu menu = CreateRSContextMenu();
            menu.PlacementTarget = btnInsertRs;
            menu.Placement = PlacementMode.Bottom;
            menu.IsOpen = true;
        }

        /// <summary>Puts the text in place of the code's selection and selects part of it.</summary>
        private void Insert(string text, int selectStart, int selectLength)
        {
            // The offset where the inserted text will begin, used to place the selection after the
            // replacement.
            int start = editor.TextArea.SelectionStart;
            editor.TextArea.SelectedText = text;
            editor.Select(start + selectStart, selectLength);
            // Focus returns to the code, so typing goes straight over the selected part.
            editor.TextArea.Focus();
        }

        public void EnsureVisibleSelection(bool selectFirst)
        {
            if (list.SelectedItem == null && selectFirst && list.Items.Count > 0) list.SelectedIndex = 0;
            if (list.SelectedItem != null) list.ScrollIntoView(list.SelectedItem);
        }

        public void FocusCurrent()
        {
            if (Current != null) txtTitle.Focus(); else list.Focus();
        }
    }
}
