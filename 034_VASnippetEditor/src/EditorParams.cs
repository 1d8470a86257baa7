namespace VASnippetEditor
{
    /// <summary>
    /// What the add-in hands the editor when it opens it: owner window, font, snippet folders and the
    /// snippet, language and filter to show first (negative: none).
    /// </summary>
    internal class EditorParams
    {
        public long mParentWnd;
        public string mFontFace;
        public int mFontSize;
        public int mRestrictToPrimaryLangs;
        public string mAutotextFileDirectory;
        public string mSharedAutotextFileDirectory;
        public int mSnippetSelectionIndex = -1;
        public int mRootSnippetLanguage = -1;
        public int mSnippetFilter;
        public string mNewSnippetText;

        /// <summary>The editor started on its own: the snippet folder, then the shared snippet folder where given.</summary>
        public static EditorParams FromArguments(string[] args)
        {
            return args.Length == 0 ? null : new EditorParams { mAutotextFileDirectory = args[0], mSharedAutotextFileDirectory = args.Length > 1 ? args[1] : null };
        }
    }
}
