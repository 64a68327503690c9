/*
 * Debug dialog that lists every non-neutral culture with the current culture preselected, and on
 * the button click switches the culture used for resource lookups before closing.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QuaroLin.Properties;

namespace QuaroLin.Views.DebugMode
{
	/// <summary>
	/// SelectLanguageDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class SelectLanguageDialog : Window
	{
		public SelectLanguageDialog()
		{
			InitializeComponent();
			LangList.ItemsSource = CultureInfo.GetCultures(CultureTypes.AllCultures).Where(c => !c.IsNeutralCulture);
			LangList.SelectedItem = CultureInfo.CurrentCulture;
		}

		private void button_Click(object sender, RoutedEventArgs e)
		{
			// Only Resources.Culture is changed here; the thread cultures are left as they are.
			Properties.Resources.Culture = (CultureInfo)LangList.SelectedItem;
			Close();
		}
	}
}
