using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Media;
using System.Media;
using System.Windows.Data;
using System.Diagnostics;

using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Documents;
using VaWPFTheming;

namespace VASnippetEditor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    /// 
    public partial class MainWindow : GlowingWindow, WindowHelp.IHelpWindow
    {
        SnippetsManager snippMan;
        WindowInteropHelper hwnd_helper;
        KBCommandManager kbMan;

        double m_last_top;
        double m_last_left;

        internal EditorParams LoadParams { get; private set; }
        protected override bool TrackFinalization
        {
            get { return false; }
        }

        public MainWindow() : this(null) { }
        internal MainWindow(EditorParams load_params)
        {
            this.InitializeComponent();
            this.LoadParams = load_params;

            if (LoadParams != null)
            {
                hwnd_helper = new WindowInteropHelper(this);
                hwnd_helper.Owner = new IntPtr(LoadParams.mParentWnd);
            }
            else
            {
                ShowInTaskbar = true;
            }
            filter_grid.Visibility = System.Windows.Visibility.Collapsed;
        }
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            this.kbMan = null;
            this.snippMan = null;
            this.LoadParams = null;

            BindingOperations.ClearAllBindings(this);
            CommandBindings.Clear();
            WindowHelp.MakeTextBoxAutoselectOnFocus(txt_title, false);
            WindowHelp.MakeTextBoxAutoselectOnFocus(txt_shortcut, false);
            WindowHelp.MakeTextBoxAutoselectOnFocus(txt_special_shortcut, false);
            WindowHelp.MakeTextBoxAutoselectOnFocus(txt_description, false);
            if (hwnd_helper != null)
            {
                hwnd_helper.Owner = IntPtr.Zero;
                hwnd_helper = null;
            }
            btn_Cancel.Click -= new RoutedEventHandler(OK_Cancel_Click);
            btn_OK.Click -= new RoutedEventHandler(OK_Cancel_Click);

            Adorner[] ada = combo_pattern_decor.AdornerLayer.GetAdorners(combo_pattern_decor.Child);
            if (ada != null && ada.Length > 0)
            {
                foreach (Adorner ado in ada)
                {
                    WatermarkAdorner wa = ado as WatermarkAdorner;
                    if (wa != null) wa.Cleanup();
                    combo_pattern_decor.AdornerLayer.Remove(ado);
                }
            }
            this.DataContext = null;
            Loaded -= new RoutedEventHandler(Window_Loaded);
            ContentRendered -= new EventHandler(Window_ContentRendered);
            LocationChanged -= new EventHandler(Window_LocationChanged);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            AppSettings.SaveWindowPlacement(this, "WindowPlacement");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Window win = sender as Window;
            AppSettings.LoadWindowPlacement(win, "WindowPlacement");

            m_last_left = win.Left;
            m_last_top = win.Top;

            if (win != null && !this.IsThemed)
                WindowHelp.SetWindowHelpCaption(win);

            WindowHelp.MakeTextBoxAutoselectOnFocus(txt_title, true);
            WindowHelp.MakeTextBoxAutoselectOnFocus(txt_shortcut, true);
            WindowHelp.MakeTextBoxAutoselectOnFocus(txt_special_shortcut, true);
            WindowHelp.MakeTextBoxAutoselectOnFocus(txt_description, true);

            string face = "Consolas";
            int size = 10;
            if (LoadParams != null)
            {
                if (!string.IsNullOrEmpty(LoadParams.mFontFace))
                    face = LoadParams.mFontFace;

                if (LoadParams.mFontSize > 0)
                    size = LoadParams.mFontSize;
            }

            FontFamilyConverter ffconv = new FontFamilyConverter();
            FontFamily fam = ffconv.ConvertFromString(face) as FontFamily;
            if (fam != null) textEditor.FontFamily = fam;

            textEditor.Focusable = false;
            textEditor.TextArea.Focusable = true;

            FontSizeConverter fsconv = new FontSizeConverter();
            textEditor.FontSize = (double)fsconv.ConvertFromString(string.Format("{0}pt", size));

            kbMan = new KBCommandManager(this);
            kbMan.AddFocus("cb", cb_scope, new string[] { "Alt+P" });
            kbMan.AddFocus("cb", cb_language, new string[] { "Alt+L" });
            kbMan.AddFocus("cb", cb_type, new string[] { "Alt+Y" });
            kbMan.AddFocus("txt", txt_title, new string[] { "Alt+T" });
            kbMan.AddFocus("txt", txt_shortcut, new string[] { "Alt+S" });
            kbMan.AddFocus("txt", txt_special_shortcut, new string[] { "Alt+W" });
            kbMan.AddFocus("txt", txt_description, new string[] { "Alt+D" });
            kbMan.AddClick("tools", btn_UserInput, null, new string[] { "Ctrl+P" });
            kbMan.AddClick("te", chb_line_nums, null, new string[] { "Ctrl+Shift+L" });
            kbMan.AddClick("te", chb_column_indicator, null, new string[] { "Ctrl+Shift+C" });
            kbMan.AddClick("te", chb_unprintables, null, new string[] { "Ctrl+Shift+U" });
            kbMan.AddClick("te", chb_word_wrap, null, new string[] { "Ctrl+Shift+W" });
            kbMan.AddClick("dlg", btn_OK, null, new string[] { "Alt+O" });
            kbMan.AddClick("filter", chb_match_case, null, new string[] { "Alt+C" });
            kbMan.AddClick("filter", chb_whole_word, null, new string[] { "Alt+W" });
            kbMan.AddClick("filter", chb_use_regex, null, new string[] { "Alt+E" });

            bool snippets2005;
            if (LoadParams != null)
                snippets2005 = (LoadParams.mRestrictToPrimaryLangs != 0);
            else snippets2005 = false;
            
            snippMan = new SnippetsManager(snippets2005);
            snippMan.Attach(this, kbMan, snippetsList, cb_scope, cb_language, cb_type,
                btn_new, btn_cut, btn_copy, btn_paste, btn_delete, btn_insert_rs,
                btn_move_up, btn_move_down, btn_sort,
                txt_title, txt_shortcut, txt_special_shortcut, txt_description,
                btn_UserInput, textEditor, btn_code_undo, btn_code_redo,
                chb_line_nums, chb_column_indicator, chb_unprintables, chb_word_wrap);

            snippMan.AddFilter(new SF_AllByTitle());
            snippMan.AddFilter(new SF_AllByShortcut());
            snippMan.AddFilter(new SF_WithSelected());
            snippMan.AddFilter(new SF_WithTitleOnly());
            snippMan.AddFilter(new SF_SuggestionsForType());
            snippMan.AddFilter(new SF_Refactoring());
            snippMan.AddFilter(new SF_Required());
            snippMan.AddFilter(new SF_Searching());

            // this lambda turned out to be the least code to invoke the currently-active replacement item
            kbMan.AddFunc("tools", () =>
            {
                ContextMenu c;
                try
                {
                    c = snippMan.CreateRSContextMenu();
                    c.PlacementTarget = textEditor.TextArea.TextView;
                    c.Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
                    Point tvp = textEditor.TextArea.TextView.GetVisualPosition(textEditor.TextArea.Caret.Position, ICSharpCode.AvalonEdit.Rendering.VisualYPosition.LineBottom);
                    c.HorizontalOffset = tvp.X;
                    c.VerticalOffset = tvp.Y;
                    c.IsOpen = true;
                    MenuItem mi = c.Items[0] as MenuItem;
                    if (mi != null) mi.Focus();
                    return true;
                }
                catch { }
                return false;
            },
                () => { return btn_insert_rs.IsEnabled; },
                new string[] { "Ctrl+I" });

            kbMan.AddFunc("tools", () =>
            {
                ContextMenu c;
                try
                {
                    c = snippMan.CreateRSContextMenu();
                    c.PlacementTarget = textEditor.TextArea.TextView;
                    c.Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
                    Point tvp = textEditor.TextArea.TextView.GetVisualPosition(textEditor.TextArea.Caret.Position, ICSharpCode.AvalonEdit.Rendering.VisualYPosition.LineBottom);
                    c.HorizontalOffset = tvp.X;
                    c.VerticalOffset = tvp.Y;

                    // always replace, not insert
                    AvalonEditHandler.StartAndLength ident = new AvalonEditHandler.StartAndLength();
                    ICSharpCode.AvalonEdit.TextViewPosition pos = textEditor.TextArea.Caret.Position;
                    string ph = AvalonEditHandler.PlaceholderFromPosition(textEditor, pos, true, true, ident);
                    if (!string.IsNullOrEmpty(ph) && textEditor.Document.GetLocation(ident.Start) != pos.Location)
                        textEditor.Select(ident.Start, ident.Length);
                    
                    // ...and finally, show the menu with the current replacement item
                    c.IsOpen = true;
                    MenuItem mi = c.Items[0] as MenuItem;
                    if (mi != null) mi.Focus();
                    return true;
                }
                catch { }
                return false;
            },
                () => { return btn_insert_rs.IsEnabled; },
                new string[] { "Ctrl+Shift+I" });

            // these key bindings are to help screen-readers and their users who have trouble with splitters.
            // We assume that any fixed-size panel is not going to fit the caller's environment size.
            kbMan.AddFunc("tools", () => { 
                double widest = Math.Min(vsplit_col.MaxWidth, Math.Max(20, vsplit_grid.ActualWidth-20));
                vsplit_col.Width = new GridLength(Math.Min(widest, vsplit_col.Width.Value+10), vsplit_col.Width.GridUnitType);
                return true;
            },
                () => { return true; },
                new string[] { "Alt+Ctrl+Right" });
            kbMan.AddFunc("tools", () => {
                double narrowest = Math.Max(vsplit_col.MinWidth, 20);
                vsplit_col.Width = new GridLength(Math.Max(narrowest, vsplit_col.Width.Value - 10), vsplit_col.Width.GridUnitType);
                return true;
            },
                () => { return true; },
                new string[] { "Alt+Ctrl+Left" });
            kbMan.AddFunc("tools", () => { 
                double tallest = Math.Min(hsplit_row.MaxHeight, Math.Max(20, hsplit_grid.ActualHeight-20));
                hsplit_row.Height = new GridLength(Math.Min(tallest, hsplit_row.Height.Value+10), hsplit_row.Height.GridUnitType); return true;
            },
                () => { return true; },
                new string[] { "Alt+Ctrl+Down" });
            kbMan.AddFunc("tools", () => {
                double shortest = Math.Max(hsplit_row.MinHeight, 20);
                hsplit_row.Height = new GridLength(Math.Max(shortest, hsplit_row.Height.Value - 10), hsplit_row.Height.GridUnitType); return true;
            },
                () => { return true; },
                new string[] { "Alt+Ctrl+Up" });

            snippMan.UserSortingEnabled = false;
            snippMan.LoadSnippets(LoadParams != null ? LoadParams.mAutotextFileDirectory : null, "Private");

            bool shared_loaded = false;
            if (LoadParams != null && !string.IsNullOrEmpty(LoadParams.mSharedAutotextFileDirectory))
            {
                snippMan.LoadSnippets(LoadParams.mSharedAutotextFileDirectory, "Shared");
                shared_loaded = true;
            }

            int filter_index = AppSettings.GetDialogSetting<int>("SnippetType", -1);
            Snippet.Scope scope = AppSettings.GetDialogSetting<Snippet.Scope>("SnippetScope", Snippet.Scope.Private);
            Snippet.Language language = AppSettings.GetDialogSetting<Snippet.Language>("Root Node", Snippet.Language.Cpp);
            int branch = AppSettings.GetDialogSetting<int>("Branch Node", 0);

            string new_snippet_code = null;
            if (LoadParams != null)
            {
                if (LoadParams.mSnippetSelectionIndex >= 0)
                {
                    branch = LoadParams.mSnippetSelectionIndex;
                    if (shared_loaded) scope = Snippet.Scope.Shared;
                }
                if (LoadParams.mRootSnippetLanguage >= 0)
                    language = (Snippet.Language)LoadParams.mRootSnippetLanguage;
                if (LoadParams.mSnippetFilter == 1 /* refactoring */)
                    filter_index = snippMan.GetFilterIndex<SF_Refactoring>();
                new_snippet_code = LoadParams.mNewSnippetText;
            }

            if (language == Snippet.Language.End)
            {
                Snippet.Language[] langs = snippMan.GetAvailableLanguages();
                if (langs != null && langs.Length > 0)
                    language = langs[0];
            }

            if (!string.IsNullOrEmpty(new_snippet_code))
            {
                Snippet s = snippMan.AddNewSnippet(Snippet.Scope.Private, language, -1);
                if (s != null)
                {
                    s.Code = new_snippet_code;

                    s.SetShortcutByCode();
                    if (string.IsNullOrWhiteSpace(s.FullShortcut))
                        s.Title = Snippet.DefaultTitle;
                    s.IsNew = true;
                    s.CodeDocument.UndoStack.ClearAll();
                    snippMan.Current = s;
                }
            }
            else
            {
                snippMan.SetScopeLanguageFilter(scope, language, filter_index, true);
                if (branch >= 0) snippMan.BranchNode = branch;
            }

            snippMan.ApplyRegistrySettings();
            snippMan.WarningsEnabled = true;
            this.DataContext = snippMan;
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            Window win = sender as Window;
            m_last_left = win.Left;
            m_last_top = win.Top;
        }

        internal MessageBoxResult ResultButton { get; set; }
        internal bool IsManualClose { get; set; }
        private void OK_Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (sender == btn_Cancel)
            {
                this.ResultButton = MessageBoxResult.Cancel;
            }
            else
            {
                this.ResultButton = MessageBoxResult.OK;
                Close();
            }
        }

        public bool ShowHelp()
        {
            Process.Start("http://www.support-site.example/support/tooltip.asp?option=VASnippetsEdit2");
            return true;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (snippMan != null)
            {
                snippMan.EnsureVisibleSelection(true);
                snippMan.FocusCurrent();
            }
            AdornerDecorator a = combo_pattern_decor;
            if (a.Child != null && a.AdornerLayer != null)
            {
                AdornerLayer l = a.AdornerLayer;
                TextBlock tb = new TextBlock()
                {
                    SnapsToDevicePixels = true,
                    Text = "enter search string",
                    FontSize = 12.0,
                    Margin = new Thickness() { Left=4, Bottom=2 },
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Left
                };

                object val = this.FindResource(VSColorKeys.WindowTextKey);
                if (val is System.Windows.Media.Color)
                    tb.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)val);
                WatermarkAdorner wa = new WatermarkAdorner(a.Child, tb);
                wa.ShowWithoutFocus = true;
                l.Add(wa);

                RedAdorner ra = new RedAdorner(a.Child, false);
                l.Add(ra);
            }
        }
    }
}

namespace VASnippetEditor.Properties
{
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings: System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(System.Configuration.SettingsBase.Synchronized(new Settings())));
        internal static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
    }
}
