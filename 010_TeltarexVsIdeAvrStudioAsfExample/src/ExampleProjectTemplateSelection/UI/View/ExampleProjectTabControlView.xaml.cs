#region

using System.Windows;
using System.Windows.Controls;
using Asf.Service.Interface;

#endregion

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.View
{
    [ExcludeFromCoverage]
    public partial class ExampleProjectTabControlView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Shows the tabs of the ExampleProjectTabControlViewModel in its DataContext, each with its tree.
        /// </summary>
        public ExampleProjectTabControlView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
