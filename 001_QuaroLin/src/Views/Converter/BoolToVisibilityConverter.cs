/*
 * Converts a bool to a configurable Visibility, Visible for true and Collapsed for false by
 * default, and maps those two values back to bool.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace QuaroLin.Views.Converter
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class BoolToVisibilityConverter : IValueConverter
    {
        public BoolToVisibilityConverter(){

            this.TrueValue = Visibility.Visible;
            this.FalseValue = Visibility.Collapsed;

        }

        public Visibility TrueValue { get; set; }
        public Visibility FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any non-bool input, including null, yields null instead of a Visibility.
            if (!(value is bool))
            {
                return null;
            }
            return (bool)value ? this.TrueValue : this.FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // TrueValue is tested first, so if both properties are set to the same Visibility,
            // ConvertBack returns true for it.
            if (object.Equals(value, this.TrueValue))
                return true;
            if (object.Equals(value, this.FalseValue))
                return false;
            return null;
        }
    }
}
