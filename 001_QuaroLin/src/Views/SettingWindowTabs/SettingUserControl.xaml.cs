/*
 * Code-behind for a settings panel that, once its stack panel loads, plays the
 * DisplayProxySettingStoryboard resource when the view model's proxy type is UseProxy.
 */
using System.Windows;
using System.Windows.Controls;
using QuaroLin.Models.Settings;
using QuaroLin.ViewModels;

namespace QuaroLin.Views.SettingWindowTabs
{
    /// <summary>
    /// SettingUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class SettingUserControl : UserControl
    {
        public SettingUserControl()
        {
            InitializeComponent();
        }

        private void stackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext must already be a SettingUserControlViewModel when Loaded fires. If the
            // storyboard resource is missing or not a Storyboard, nothing runs.
            if (((SettingUserControlViewModel)DataContext).WebProxyType.Value == WebProxySettingType.UseProxy)
            {
                (Resources["DisplayProxySettingStoryboard"] as System.Windows.Media.Animation.Storyboard)?.Begin(this);
            }
        }
    }

}
