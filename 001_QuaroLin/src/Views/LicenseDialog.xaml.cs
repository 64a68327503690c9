using System.Windows;

namespace QuaroLin.Views
{
    /// <summary>
    /// Shows the licence text; OK closes it.
    /// </summary>
    public partial class LicenseDialog : Window
    {
        public LicenseDialog()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
