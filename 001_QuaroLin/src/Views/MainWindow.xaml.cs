/*
 * Hosts the application's main window, which is kept out of the task switcher. The constructor may
 * show a language dialog when the command line asks for one, binds the view model, and routes the
 * view model's setting-window requests onto the UI thread. Once the window is loaded, a
 * window-message hook handles the process message: it either opens the settings dialog or exits
 * the process. Only one settings dialog is open at a time; a repeat request activates the open
 * one.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Interop;
using QuaroLin.Models.PC.App;
using QuaroLin.Models.WindowMessage;
using QuaroLin.ViewModels;
using QuaroLin.Views.DebugMode;
using QuaroLin.Views.Win32;

namespace QuaroLin.Views
{
	//ウインドウです。
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Win32 index of the extended window style, used with the get/set window-long calls below.
		/// </summary>
		private const int GWL_EXSTYLE = -20;

		public MainWindow()
		{
			// Runs before the view model and XAML exist, so the chosen language is in place when
			// they are built.
			if (new DiagnosisCommandLine().Get().Contains(CommandLineOperationType.SelectLang))
			{
				new SelectLanguageDialog().ShowDialog();
			}

			var viewModel = new MainWindowViewModel();
			this.DataContext = viewModel;

			// Requests may arrive off the UI thread; ObserveOnDispatcher moves them onto it before
			// a window is created.
			viewModel.DisplaySettingWindow
				.ObserveOnDispatcher()
				.Subscribe(displayVersionTabFirst =>
				{
					DisplaySettingWindow(displayVersionTabFirst);
				});
			InitializeComponent();
		}

		/// <summary>
		/// タスク切り替えに表示しないようにする。
		/// </summary>
		private void Window_SourceInitialized(object sender, EventArgs e)
		{
			var windowHandle = new WindowInteropHelper(this).Handle;

			//このアプリケーションのハンドルを完全に非表示にする。
			var extendedStyle = (Win32NativeWindow.WS_EX)
				Win32NativeWindow.GetWindowLontPtr(windowHandle, GWL_EXSTYLE).ToInt32();
			// OR keeps the existing extended style bits and only adds the tool-window flag.
			extendedStyle |= Win32NativeWindow.WS_EX.TOOLWINDOW;
			Win32NativeWindow.SetWindowLongPtr(windowHandle, GWL_EXSTYLE, new IntPtr((int) extendedStyle));
		}

		private SettingWindow _SettingWindow
		{
			get;
			set;
		}

		/// <summary>
		/// LoadedイベントでWndProcをHwndSourceへ登録
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			var windowHandle = new WindowInteropHelper(this).Handle;
			HwndSource source = HwndSource.FromHwnd(windowHandle);
			// The handle only exists once the window is shown, so the hook is added here rather
			// than in the constructor.
			source.AddHook(WndProc);
		}

		private void DisplaySettingWindow(bool displayVersionTabFirst)
		{
			try
			{
				if (_SettingWindow == null)
				{
					// ShowDialog blocks until the dialog closes, so the property is non-null only
					// while it is open. Requests that arrive during that time take the else branch
					// and activate the open dialog.
					_SettingWindow = new SettingWindow(displayVersionTabFirst);
					_SettingWindow.ShowDialog();
					_SettingWindow = null;
				}
				else
				{
					_SettingWindow.Activate();
				}
			}
			catch (Exception)
			{
			}
		}

		//ウインドウメッセージを受信したときに走ります。
		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			// Other messages are left unhandled, and zero is returned.
			if (msg == WindowMessageManager.ProcessMessageNumber)
			{
				switch ((ProcessOperation) wParam.ToInt32())
				{
					//起動時ユーザーが二重起動してきたパターン。
					case ProcessOperation.OpenSettingDialog:
						DisplaySettingWindow(false);
						break;
					//更新施行理由でアプリケーション終了。
					case ProcessOperation.Kill:
						Environment.Exit(0);
						break;
					default:
						break;
				}
			}
			return IntPtr.Zero;
		}
	}
}
