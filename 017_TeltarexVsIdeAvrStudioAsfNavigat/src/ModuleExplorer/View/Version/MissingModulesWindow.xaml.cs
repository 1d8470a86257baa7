namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View.Version
{
    using System.Collections.Generic;
    using System.Windows;

    using global::Asf.Service.Interface;
    using Microsoft.VisualStudio.PlatformUI;

    /// <summary>
    /// Lists the modules that the new version lacks; Continue closes it with true, Cancel with false.
    /// </summary>
    [ExcludeFromCoverage]
    public partial class MissingModulesWindow : DialogWindow
    {
        public MissingModulesWindow(IEnumerable<string> missingModuleNames)
        {
            InitializeComponent();
            MissingModulesList.ItemsSource = missingModuleNames;
        }

        private void ContinueClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
