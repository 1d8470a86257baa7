namespace Teltarex.Asf_Board.BoardWizard.View
{
    using System.Windows;
    using Teltarex.VsIde.AvrStudio.Utils.Windows;

    /// <summary>
    /// Asks the user to confirm a board change before the wizard applies it.
    /// </summary>
    public partial class BoardWarning
    {
        public BoardWarning()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the message modally over the IDE; true only when the user confirms with OK.
        /// </summary>
        public bool CreateWarningWindow(string title, string message)
        {
            Title = title;
            MessageText.Text = message;
            this.SetDteMainWindowAsOwner();
            return ShowModal() == true;
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
