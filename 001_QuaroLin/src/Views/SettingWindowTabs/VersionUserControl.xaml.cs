/*
 * Version tab that shows the title and version and opens the license dialog. It opens the manual
 * device selection popup on its first construction when the command line contains ManuallySend. It
 * also opens it after three or more icon clicks made with Shift and Alt held. The view model's
 * updater service is built from the window held by SettingWindowInstanceManager.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using QuaroLin.Models.PC.App;
using QuaroLin.Properties;
using Control = System.Windows.Forms.Control;
using Keys = System.Windows.Forms.Keys;
using QuaroLin.ViewModels;
using QuaroLin.ViewModels.Service;
using QuaroLin.Views.UserControls.ManuallyDeviceSelect;

#endregion

namespace QuaroLin.Views.SettingWindowTabs
{
	/// <summary>
	/// VersionUserControl.xaml の相互作用ロジック
	/// </summary>
	public partial class VersionUserControl : UserControl
	{
		/// <summary>
		/// Because this is static, the command-line check runs only for the first instance created
		/// in the process.
		/// </summary>
		private static bool IsFirstDisplay = true;

		public VersionUserControl()
		{
			var viewModel = new VersionUserControlViewModel(new DownloadUpdaterWindowService(SettingWindowInstanceManager.Get()));
			DataContext = viewModel;

			InitializeComponent();

			// Filtered clicks are buffered until the icon gets no click for 400 ms. A buffer of
			// three or more, for example three quick clicks with Shift and Alt held, opens the
			// popup.
			AppliIcon.ClickAsObservable()
				.Where(_ => IsPressedKeyboardKeys(new[] { Keys.Shift, Keys.Alt }))
				.Buffer(AppliIcon.ClickAsObservable()
					.Throttle(TimeSpan.FromMilliseconds(400)))
				.Where(xs => xs.Count >= 3)
				.ObserveOnDispatcher()
				.Subscribe(_ => DisplayManuallyDeviceSelectWindow());

			DisplayManuallyDeviceSelectWindowOnManualMode();
			IsFirstDisplay = false;

			TitleAndVersionTextBlock.Text = Properties.Resources.Title + "  " + Properties.Resources.Version + " : " + ApplicationVersion.GetByString();
		}

		private void DisplayManuallyDeviceSelectWindowOnManualMode()
		{
			if(!IsFirstDisplay)
				return;
			if(new DiagnosisCommandLine().Get().Contains(CommandLineOperationType.ManuallySend))
				DisplayManuallyDeviceSelectWindow();
		}

		private void DisplayManuallyDeviceSelectWindow()
		{
			var window = new PopupWindow(new ManuallyDeivceSelectionUserControl())
			{
				Owner = Window.GetWindow(this)
			};
			window.ShowDialog();
		}

		private bool IsPressedKeyboardKeys(IEnumerable<Keys> keys)
		{
			// Every listed modifier must be held when the click is checked; extra held keys do not
			// block the match.
			return keys.All((key) => (Control.ModifierKeys & key) == key);
		}

		private void LicenseButton_Click(object sender, RoutedEventArgs e)
		{
			var window = new LicenseDialog()
			{
				Owner = Window.GetWindow(this)
			};
			window.ShowDialog();
		}
	}
}
