using System;
using System.Windows;

namespace QuaroLin.ViewModels.Service
{
    public class MessageDialogService : IMessageDialogService
    {
        private Window Owner { get; }

        public MessageDialogService(Window owner)
        {
            Owner = owner;
        }

        public MessageBoxResult DisplayMessageBox(string message)
        {
            return MessageBox.Show(Owner, message);
        }

        public MessageBoxResult DisplayMessageBox(Exception e)
        {
            return MessageBox.Show(Owner, e.Message);
        }

        public string DisplayFolderDialog(string initialeFolder)
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.RootFolder = Environment.SpecialFolder.Desktop;
            dialog.ShowNewFolderButton = true;

            if(dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return null;
            }
            return dialog.SelectedPath;
        }
    }
}
