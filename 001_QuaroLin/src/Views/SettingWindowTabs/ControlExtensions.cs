/*
 * Rx helper that turns an Image's MouseDown events into an observable stream.
 */
#region

using System;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

#endregion

namespace QuaroLin.Views.SettingWindowTabs
{
	public static class ControlExtensions
	{
		public static IObservable<RoutedEventArgs> ClickAsObservable(this Image image)
		{
			// The conversion lambda drops the sender, so subscribing attaches a handler and
			// disposing the subscription detaches it.
			return Observable.FromEvent<MouseButtonEventHandler, MouseButtonEventArgs>(h => (sender, e) => h(e), h => image.MouseDown += h,
				h => image.MouseDown -= h);
		}
	}
}
