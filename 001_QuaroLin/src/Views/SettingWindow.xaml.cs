/*
 * While open, the settings window pauses automatic uploading and registers itself as the current
 * settings window; closing it undoes both. Passing true opens it on the second tab.
 */
using System.Windows;
using QuaroLin.Models.Settings;
using QuaroLin.Views.SettingWindowTabs;

namespace QuaroLin.Views
{
	//ウインドウです。
	public partial class SettingWindow : Window
	{
		public SettingWindow(bool displayVersionFirst = false)
		{
			AutoUploadEnableManager.SetEnable(false);

			SettingWindowInstanceManager.Set(this);

			InitializeComponent();

			if (displayVersionFirst)
				this.TabControl.SelectedIndex = 1; //バージョンタブをデフォルトで表示する。
		}

		/// <summary>
		/// 設定ウインドウ閉じたら、自動アップロードを開始する。
		/// </summary>
		private void Window_Closed(object sender, System.EventArgs e)
		{
			AutoUploadEnableManager.SetEnable(true);
			SettingWindowInstanceManager.Clear();
		}
	}
}
