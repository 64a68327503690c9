using System;
using System.Windows;

namespace QuaroLin.ViewModels.Service
{
    /// <summary>
    /// Message boxes and the folder dialog that a view model asks for.
    /// </summary>
    public interface IMessageDialogService
    {
        MessageBoxResult DisplayMessageBox(string message);

        MessageBoxResult DisplayMessageBox(Exception e);

        string DisplayFolderDialog(string initialeFolder);
    }
}
