/*
 * Code-behind for a board view whose help command always opens one fixed help keyword, regardless
 * of which element raised the command.
 */
namespace Teltarex.Asf_Board.BoardWizard.View
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Input;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.VSHelp;

    /// <summary>
    /// Interaction logic for BoardView.xaml
    /// </summary>
    public partial class BoardView
    {
        private const string HelpString = "Teltarex.VsIde.AvrStudio.Project.BoardSelectionWizard";

        /// <summary>
        /// Initializes a new instance of the <see cref="BoardView" /> class.
        /// </summary>
        public BoardView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Looks up the Visual Studio help service and displays the topic for HelpString. If the
        /// service cannot be obtained, nothing happens.
        /// </summary>
        private void CommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var helpService = Package.GetGlobalService(typeof (SVsHelp)) as Help;
            if (helpService != null)
            {
                helpService.DisplayTopicFromF1Keyword(HelpString);
            }
        }
    }
}
