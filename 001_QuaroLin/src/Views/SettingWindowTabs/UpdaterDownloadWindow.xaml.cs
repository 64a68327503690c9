/*
 * Modal window that starts an updater download through its view model and returns the result once
 * the view model reports one. The constructor subscribes to the result messenger. ShowDialogEx
 * starts the download and blocks in ShowDialog. When a result arrives, the subscription stores it
 * and closes the window, and Window_Closed then disposes the subscription.
 */
#region

using System;
using System.Windows;
using Livet;
using QuaroLin.ViewModels;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using QuaroLin.Models.PC.App;
using QuaroLin.ViewModels.ETC;

#endregion

namespace QuaroLin.Views.SettingWindowTabs
{
	/// <summary>
	/// UpdaterDownloadWindow.xaml 的交互逻辑
	/// </summary>
	public partial class UpdaterDownloadWindow : Window
	{
		private DownloadUpdaterResult _Result = null; 

		private LivetCompositeDisposable CompositeDisposable { get; } = new LivetCompositeDisposable();

		public UpdaterDownloadWindow()
		{
			var viewModel = new UpdaterDownloadWindowViewModel();
			DataContext = viewModel;

			InitializeComponent();

			viewModel
				.DownloadUpdaterResultMessagnger
				.ObserveOnDispatcher()
				.Subscribe((r) => {
					// ObserveOnDispatcher runs this on the UI thread, where storing the result and
					// closing the window are allowed.
					_Result = r;
					Close(); 
				})
				.AddCompsiteDisposable(CompositeDisposable);
		}

		public DownloadUpdaterResult ShowDialogEx(Window owner)
		{
			((UpdaterDownloadWindowViewModel)DataContext).StartToDownloadCommand.Execute();
			this.Owner = owner;
			this.ShowDialog();
			// This is still null if the window closed without a result arriving.
			return this._Result;
		}
		

		private void Window_Closed(object sender, EventArgs e)
		{
			CompositeDisposable.Dispose();
		}
	}
}
