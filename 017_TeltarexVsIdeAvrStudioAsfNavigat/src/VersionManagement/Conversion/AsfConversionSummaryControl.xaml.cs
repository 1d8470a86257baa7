/*
 * Provides the conversion wizard's summary page, which keeps the wizard and its page index from
 * the constructor and exposes a fixed title "Conversion Summary". Its Initialize, LoadPage and
 * LeavePage hooks do nothing. TryLeavePage always reports that the page cannot be left. PageTitle
 * and PageSubTitle store their value and then raise the matching change event when it has
 * subscribers.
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
    /// This class represents the summary page of the conversion wizard
    /// </summary>
    [ExcludeFromCoverageAttribute]
    public partial class AsfConversionSummaryControl : UserControl, IAsfWizardPage
    {
        /// <summary>
        /// Position of this page in the wizard, as passed to the two-argument constructor.
        /// </summary>
        private int _pageIndex;
        /// <summary>
        /// Wizard that owns this page; null when the parameterless constructor is used.
        /// </summary>
        private IAsfWizard _wizard;
        private string _pageTitle;
        private string _pageSubTitle;

        /// <summary>
        /// The empty delegates let these events be raised without a null check.
        /// </summary>
        public event EventHandler<AsfWizardPopupEventArgs> PopupShow = delegate { };
        public event EventHandler<AsfWizardPopupEventArgs> PopupClose = delegate { };

        /// <summary>
        /// Leaves the wizard, index and title unset, so PageTitle returns null here.
        /// </summary>
        public AsfConversionSummaryControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Constructor for AsfConversionSummaryControl
        /// </summary>
        /// <param name="wizard">Asf Conversion Wizard</param>
        /// <param name="index">Page index</param>
        public AsfConversionSummaryControl(IAsfWizard wizard, int index)
        {
            this._wizard = wizard;
            this._pageIndex = index;
            // Assigned directly to the field, so no PageTitleChanged event fires during
            // construction.
            _pageTitle = "Conversion Summary";
            this.InitializeComponent();
        }

        #region IAsfWizardPage Members

        
        public IAsfWizardState State
        {
            get
            {
                throw new System.NotImplementedException();
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="state"></param>
        public void Initialize(IAsfWizardState state)
        {
        }

        public void Initialize()
        {
        }

        public void LoadPage()
        {

        }

        public void LeavePage()
        {
        }

        public void RefreshPage()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns false with an empty reason, telling the caller the page cannot be left.
        /// </summary>
        public bool TryLeavePage(out string reason)
        {
            reason = "";
            return false;
        }

        public void SetFocusToDefaultControl()
        {
            throw new NotImplementedException();
        }

        public event EventHandler<EventArgs> PageTitleChanged;
        public event EventHandler<EventArgs> PageSubTitleChanged;

        public string PageTitle
        {
            get
            {
                return _pageTitle;
            }

            set
            {
                // The value is stored before the event fires, so handlers reading PageTitle see
                // the new text.
                _pageTitle = value;
                // These events have no default handler and are null while nobody subscribes.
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
                // Stored first, so PageSubTitleChanged handlers read the updated subtitle.
                _pageSubTitle = value;
                if (PageSubTitleChanged != null)
                {
                    PageSubTitleChanged(this, EventArgs.Empty);
                }
            }
        }
        #endregion

        #region Auto Generated Code        

        #endregion
    }
}
