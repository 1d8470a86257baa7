/*
 * Provides the first page of the conversion wizard. It binds its XAML to the wizard's shared state
 * by making that state the DataContext, keeps a fixed title "Welcome Screen", and exposes its page
 * index. Initialize(state) ignores the state argument and forwards to a private Initialize that
 * does nothing. LoadPage, RefreshPage and LeavePage are empty. The title and subtitle setters
 * raise change events when they have subscribers.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Asf.Service.Interface;
using Teltarex.VsIde.AvrStudio.AsfWizardElements;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement.Conversion
{
    /// <summary>
    /// AsfConversionWelcomeControl
    /// </summary>
    [ExcludeFromCoverageAttribute]
    public partial class AsfConversionWelcomeControl : UserControl, IAsfWizardPage
    {

        /// <summary>
        /// Readonly, so the page stays tied to the wizard given at construction.
        /// </summary>
        private readonly IAsfWizard _wizard;
        private readonly int _pageIndex;
        /// <summary>
        /// Starting at string.Empty means the getters return empty text, not null, until a caller
        /// assigns null.
        /// </summary>
        private string _pageTitle = string.Empty;
        private string _pageSubTitle = string.Empty;

        public event EventHandler<AsfWizardPopupEventArgs> PopupShow = delegate { };
        public event EventHandler<AsfWizardPopupEventArgs> PopupClose = delegate { };


        /// <summary>
        /// Constructor for AsfConversionWelcomeControl
        /// </summary>
        /// <param name="wizard">Asf Conversion Wizard</param>
        /// <param name="index">Page index</param>
        public AsfConversionWelcomeControl(IAsfWizard wizard, int index)
        {
            _wizard = wizard;
            _pageIndex = index;
            // Set on the field, so no PageTitleChanged event fires for this initial title.
            _pageTitle = "Welcome Screen";
            InitializeComponent();
            // Bindings resolve against the wizard's State object as it is at this moment; if the
            // wizard later replaces State, this page keeps the old one. A null wizard throws
            // NullReferenceException here.
            DataContext = wizard.State;
        }

        private void Initialize()
        {
        }

        #region IAsfWizardPage Members

        public IAsfWizardState State
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="state">Status</param>
        public void Initialize(IAsfWizardState state)
        {
            // The passed state is not used; only the parameterless private Initialize runs.
            Initialize();
        }

        public void LoadPage()
        {
        }

        public void RefreshPage()
        {

        }

        public bool TryLeavePage(out string reason)
        {
            throw new NotImplementedException();
        }

        public void SetFocusToDefaultControl()
        {
            throw new NotImplementedException();
        }

        public void LeavePage()
        {

        }


        public string PageTitle
        {
            get
            {
                return _pageTitle;
            }

            set
            {
                _pageTitle = value;
                if (PageTitleChanged != null)
                {
                    PageTitleChanged(this, EventArgs.Empty);
                }
            }
        }

        public string PageSubTitle
        {
            get
            {
                return _pageSubTitle;
            }

            set
            {
                _pageSubTitle = value;
                if (PageSubTitleChanged != null)
                {
                    PageSubTitleChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Read-only; it returns the index given to the constructor, for example 0 as the wizard
        /// assigns it.
        /// </summary>
        public int PageIndex
        {
            get
            {
                return _pageIndex;
            }
        }

        /// <summary>
        /// Declared without a default handler, so the setters above check for null before raising.
        /// </summary>
        public event EventHandler<EventArgs> PageTitleChanged;
        public event EventHandler<EventArgs> PageSubTitleChanged;

        #endregion

        #region Auto Generated Code

        #endregion
    }
}
