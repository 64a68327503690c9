using System.Windows;
using System.Windows.Controls;

namespace QuaroLin.Views
{
    /// <summary>
    /// A plain window that shows one user control as its whole content, sized to it.
    /// </summary>
    public class PopupWindow : Window
    {
        public PopupWindow(UserControl content)
        {
            this.Content = content;
            this.Title = Properties.Resources.Title;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ResizeMode = ResizeMode.NoResize;
            // Centred on the screen: in manual-send mode it opens while the settings window is still being built,
            // before that window can be its owner.
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
    }
}
