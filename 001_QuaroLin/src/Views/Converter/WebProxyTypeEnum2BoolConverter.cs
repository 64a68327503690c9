/*
 * Binds each radio-style bool to one WebProxySettingType value named in the converter parameter.
 * It gives true when the bound value equals that value, and a checked button writes that value
 * back.
 */
using QuaroLin.Models.Settings;
using System;
using System.Windows;
using System.Windows.Data;

namespace QuaroLin.Views.Converter
{
    public class WebProxyTypeEnum2BoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ConvertFromConverterParameter(parameter).Equals(value);   
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An unchecked button returns UnsetValue, so the binding leaves the source unchanged
            // and only the newly checked button writes its value.
            if((bool)value == false)
            {
                return DependencyProperty.UnsetValue;
            }

            return ConvertFromConverterParameter(parameter);
        }

        /// <summary>
        /// The parameter must be the member name as a string. A non-string parameter becomes null,
        /// and a null or unknown name makes Enum.Parse throw.
        /// </summary>
        private WebProxySettingType ConvertFromConverterParameter(object parameter)
        {
            var parameterString = parameter as string;

            return (WebProxySettingType)Enum.Parse(typeof(WebProxySettingType), parameterString);
        }
    }
}
