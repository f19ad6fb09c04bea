/*
 * A modal prompt asks for a non-empty text. Save sets DialogResult to true only when the box has
 * text; otherwise it turns the border red. The TextChanged handler keeps the border red while the
 * box is empty and gray once it has text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace NorteDor
{
	/// <summary>
	/// Interaction logic for SaveWindow.xaml
	/// </summary>
	public partial class SaveWindow : Window
	{
		public SaveWindow()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Chains to the parameterless constructor so the XAML controls exist before their title,
		/// label and prompt are set.
		/// </summary>
		public SaveWindow(string title, string buttonName, string text) : this()
		{
			Title = title;
			btnSaveWindow.Content = buttonName;
			txtbAnnouncement.Text = text;
		}

		public string ResponseText
		{
			get
			{
				return ResponseTextBox.Text;
			}
			set
			{
				ResponseTextBox.Text = value;
			}
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			// Closing without setting DialogResult makes ShowDialog return false.
			this.Close();
		}

		private void btnSaveWindow_Click(object sender, RoutedEventArgs e)
		{
			if (ResponseTextBox.Text == "" || string.IsNullOrEmpty(ResponseTextBox.Text))
			{
				ResponseTextBox.BorderBrush = Brushes.Red;
			}
			else
			{
				// Setting DialogResult closes a window shown with ShowDialog.
				DialogResult = true;
			}
		}

		private void ResponseTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (ResponseTextBox.Text == "" || string.IsNullOrEmpty(ResponseTextBox.Text))
			{
				ResponseTextBox.BorderBrush = Brushes.Red;
			}
			else
			{
				ResponseTextBox.BorderBrush = Brushes.Gray;
			}
		}
	}
}
