/*
 * Lets enum members carry a text through the StringValue attribute and reads it back by
 * reflection.
 */
using System;

namespace QuaroLin.Models.Utilities
{
    public class StringValue : System.Attribute
    {
        private string _value;

        public StringValue(string value)
        {
            _value = value;
        }

        public string Value
        {
            get { return _value; }
        }
    }
    public static class EnumExtensions
    {
        public static string GetString(this Enum value)
        {
            string output = null;
            // Finds the field named after the member and takes the first StringValue on it. A
            // member without the attribute yields null.
            var stringValueAttributes =  value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValue), false) as StringValue[];
            if (stringValueAttributes.Length > 0)
            {
                output = stringValueAttributes[0].Value;
            }
            return output;
        }

        public static string GetStringToLower(this Enum value)
        {
            // Null stays null; other text is lowered using the current culture.
            return value.GetString()?.ToLower();
        }
    }
}
