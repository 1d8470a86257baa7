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
        /// Holds an empty TabControl; tabs come from elsewhere.
        /// </summary>
        public ExampleProjectTabControlView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
