/*
 * Provides a Visual Studio options page for the Doxygen executable path, shown through a WinForms
 * control that the page creates itself. On Apply, the text typed into that control is copied into
 * the page property and into DoxygenSettings.
 */
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using System.Runtime.InteropServices;
using Acme.Utils;
using System.ComponentModel;

namespace Teltarex.Acme.OptionsPage
{
    [Guid("92FBCBEE-BBC2-4B03-9E31-E19D0447782F")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class DoxygenOptionPage : DialogPage
    {
        /// <summary>
        /// Holds the control most recently returned by Window; OnApply reads the path from it, so
        /// Window must have been read before an apply.
        /// </summary>
        private DoxygenOptionsControl _optionsControl;
        private string _doxygenApplicationPath;

        [Category("Doxygen")]
        [DisplayName("Doxygen Application Path")]
        [Description("The absolute path of the Doxygen executable")]
        public string DoxygenApplicationPath
        {
            get { return _doxygenApplicationPath; }
            set { _doxygenApplicationPath = value; }
        }

        protected override void OnApply(PageApplyEventArgs e)
        {
            // Other apply kinds skip the copy and leave both stored values unchanged.
            if (e.ApplyBehavior == ApplyKind.Apply)
            {
                DoxygenSettings.DoxygenApplicationPath = DoxygenApplicationPath = _optionsControl.GetApplicationPath();
            }
            base.OnApply(e);
        }

        #region IWin32Window implementation 

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                // A fresh control is created on each read of Window, replacing the one OnApply
                // would read.
                _optionsControl = new DoxygenOptionsControl(this);
                _optionsControl.Location = new System.Drawing.Point(0, 0);

                return _optionsControl;
            }
        }
        #endregion
    }
}
