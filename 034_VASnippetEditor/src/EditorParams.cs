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
    }
}
