using System.Windows;

namespace NorteDor
{
	/// <summary>
	/// Interaction logic for ConfirmWindow.xaml
	/// </summary>
	public partial class ConfirmWindow : Window
	{
		public ConfirmWindow()
		{
			InitializeComponent();
		}

		private void btnNo_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Closes the dialog through DialogResult, so ShowDialog returns true.
		/// </summary>
		private void btnYes_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
