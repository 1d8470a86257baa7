/*
 * Name-editing dialog. The caller reads IsOk and EditedName after the window closes to tell
 * whether OK was pressed and to get the new name.
 */
using System.Windows;
using Microsoft.VisualStudio.PlatformUI;

namespace Teltarex.Acme.Wizard.Pages.View
{
	/// <summary>
	/// Interaction logic for NameEditorDialog.xaml
	/// </summary>
	public partial class NameEditorDialog : DialogWindow
	{
		public NameEditorDialog(string title, string name)
		{
			InitializeComponent();
			this.Title = title;
			nameBox.Text = name;
			// Focus moves to the name box only once the window has loaded, because a control
			// cannot take focus before then.
			this.Loaded += (obj, sender) => { nameBox.Focus(); };
			IsOk = false;
		}

		/// <summary>
		/// Reads the text box when called, so it returns whatever the box holds even if the dialog
		/// was cancelled.
		/// </summary>
		public string EditedName
		{
			get
			{
				return nameBox.Text;
			}
		}

		public bool IsOk { get; set; }

		private void OnOkClick(object sender, RoutedEventArgs e)
		{
			IsOk = true;
			Close();
		}

		private void OnCloseButtonClick(object sender, RoutedEventArgs e)
		{
			// Closing by this button leaves IsOk false, which signals a cancel.
			Close();
		}
  }
}
