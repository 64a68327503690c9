/*
 * Shows message boxes and a folder picker for view models. Each message box is owned by the window
 * that contains the element passed in.
 */
using System;
using System.Windows;

namespace QuaroLin.ViewModels.Service
{
    public class MessageDialogService : IMessageDialogService
    {
        // The owner is looked up at each dialog: a control has no window until it is shown.
        private Window Owner => Window.GetWindow(OwnerElement);

        private DependencyObject OwnerElement { get; }

        public MessageDialogService(DependencyObject owner)
        {
            OwnerElement = owner;
        }

        public MessageBoxResult DisplayMessageBox(string message)
        {
            return MessageBox.Show(Owner, message);
        }

        public MessageBoxResult DisplayMessageBox(Exception e)
        {
            // Only the exception's Message text is shown.
            return MessageBox.Show(Owner, e.Message);
        }

        public string DisplayFolderDialog(string initialeFolder)
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.RootFolder = Environment.SpecialFolder.Desktop;
            dialog.ShowNewFolderButton = true;

            // The picker starts at the desktop and allows new folders. Any result other than OK,
            // including closing the dialog, returns null.
            if(dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return null;
            }
            return dialog.SelectedPath;
        }
    }
}
