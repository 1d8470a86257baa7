namespace Teltarex.VsIde.AvrStudio.AsfPackage.Custom
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using Teltarex.VsIde.AvrStudio.Asf.Navigator;
    using Teltarex.VsIde.AvrStudio.Utils;
    using Teltarex.VsIde.AvrStudio.Utils.Windows;

    /// <summary>
    /// Interaction logic for CustomDistroWindow.xaml
    /// </summary>
    public partial class CustomDistroWindow : Microsoft.VisualStudio.PlatformUI.DialogWindow
    {
        /// <summary>
        /// Holds the selected item of the combobox
        /// </summary>
        private string _selectedItem;

        /// <summary>
        /// Holds all the paths along with contentId and version
        /// </summary>
        readonly Dictionary<string, Tuple<string, string, string>> _mapPathtoDetails = new Dictionary<string, Tuple<string, string, string>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomDistroWindow"/> class.
        /// </summary>
        public CustomDistroWindow()
        {
            // InitializeComponent must run first, since the combo box and labels it creates are
            // used below.
            this.InitializeComponent();

            // Item1 is the distribution path, used both as the combo box text and as the
            // dictionary key; a repeated path keeps the last tuple's details but still adds a
            // second combo box entry.
            foreach (Tuple<string, string, string> customDistributionData in CustomDistributionSettings.GetCustomDistributionData())
            {
                this.comboBoxCustom.Items.Add(customDistributionData.Item1);
                this._mapPathtoDetails[customDistributionData.Item1] = customDistributionData;
            }

            // Selecting index 0 raises SelectionChanged, which fills the labels and sets the
            // selected item; with no distributions the index stays -1 and nothing is selected.
            this.comboBoxCustom.SelectedIndex = 0;
        }

        /// <summary>
        /// Lets the user to choose at most one custom distribution
        /// </summary>
        /// <returns> The selected distribution path or null</returns>
        public string ChooseCustomDistribution()
        {
            // A single distribution is returned without showing the window, so the user is only
            // asked when there is a real choice.
            if (this._mapPathtoDetails.Count == 1)
            {
                return this._mapPathtoDetails.First().Key;
            }
            else if (this.DisplayChooserWindow())
            {
                // Holds whatever the selection handler last stored, which is the preselected first
                // entry if the user never changed it.
                return this._selectedItem;
            }

            // Reached when the user cancels or closes the window, and also when no distributions
            // exist and the dialog is not confirmed.
            return null;
        }

        #region Private methods

        /// <summary>
        /// Displays this window
        /// </summary>
        private bool DisplayChooserWindow()
        {
            // Owning the window to the IDE main window keeps it centered over the IDE and modal to
            // it.
            this.SetDteMainWindowAsOwner();
            // A null dialog result, as from closing the window, counts as cancel.
            return this.ShowModal() ?? false;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Handles the Click event of the buttonOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Handles the Click event of the buttonCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Event when combobox selection changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxCustom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Assumes a selected item; SelectedItem is null if the selection is ever cleared, and
            // ToString would then throw.
            this._selectedItem = this.comboBoxCustom.SelectedItem.ToString();
            // The dictionary indexer throws for an unknown key rather than returning null, so the
            // null check only guards against a null tuple stored in the map.
            Tuple<string, string, string> detailsTuple = this._mapPathtoDetails[this._selectedItem];
            if (detailsTuple != null)
            {
                this.lblContentId.Content = detailsTuple.Item2;
                this.lblVersion.Content = detailsTuple.Item3;
            }
        }

        #endregion
    }
}
