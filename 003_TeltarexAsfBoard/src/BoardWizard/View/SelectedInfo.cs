namespace Teltarex.Asf_Board.BoardWizard.View
{
    /// <summary>
    /// Defines the user board selection required information by project template wizard
    /// </summary>
    public class SelectedInfo
    {
        /// <summary>
        /// Gets or sets the selected device
        /// </summary>
        /// <value>The selected device.</value>
        public string SelectedDevice { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the selected board.
        /// </summary>
        /// <value>The identifier of the selected board.</value>
        public string SelectedBoardId { get; set; }

        /// <summary>
        /// Gets or sets the selected version text.
        /// </summary>
        /// <value>The selected version text.</value>
        public string SelectedVersionText { get; set; }

        /// <summary>
        /// Gets or sets the selected content identifier.
        /// </summary>
        /// <value>The selected content identifier.</value>
        public string SelectedContentId { get; set; }
    }
}
