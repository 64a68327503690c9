/*
 * Builds the device selection control. Its view model gets a dialog service bound to this control,
 * and is set before the XAML loads.
 */
using System.Windows;
using System.Windows.Controls;
using QuaroLin.ViewModels;
using QuaroLin.ViewModels.Service;

namespace QuaroLin.Views.UserControls.ManuallyDeviceSelect
{
	public partial class ManuallyDeivceSelectionUserControl : UserControl
	{
		public ManuallyDeivceSelectionUserControl()
		{
			var messageDialogService = new MessageDialogService(this);

			this.DataContext = new ManuallyDeivceSelectionUserControlViewModel(messageDialogService);
			InitializeComponent();
		}
	}
}
