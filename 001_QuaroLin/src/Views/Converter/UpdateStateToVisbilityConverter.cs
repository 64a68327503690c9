/*
 * Shows an element for every UpdateState except None, which collapses it; converting back is not
 * supported.
 */
using QuaroLin.ViewModels;
using System;
using System.Windows;
using System.Windows.Data;

namespace QuaroLin.Views.Converter
{
    public class UpdateStateToVisbilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value makes the unboxing cast throw.
            return (UpdateState)value == UpdateState.None ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
