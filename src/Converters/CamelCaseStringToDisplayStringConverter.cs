/*
 * Turns enum values and other objects into display text for WPF bindings, and parses that text
 * back into enum values. Convert prefers a non-blank DisplayName from MemberVisibleAttribute on
 * the enum member, and otherwise splits the value's ToString at case and digit boundaries with
 * ToDisplayString. ConvertBack first looks for an exact DisplayName match, then removes spaces and
 * parses by member name, so unique display names round-trip.
 */
using System;
using System.Windows.Data;
using SVCUtilGenerator.Attributes;
using SVCUtilGenerator.Extensions;

namespace SVCUtilGenerator.Converters
{
    public class CamelCaseStringToDisplayStringConverter : IValueConverter
    {
        #region Public Methods
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null binding value passes through unchanged.
            if(value == null)
            {
                return value;
            }
            var runtimeType = value.GetType();
            if (runtimeType.IsEnum)
            {
                var runtimeField = runtimeType.GetField(value.ToString());
                var attribute = Attribute.GetCustomAttribute(runtimeField, typeof(MemberVisibleAttribute)) as MemberVisibleAttribute;
                if (attribute != null && !String.IsNullOrWhiteSpace(attribute.DisplayName))
                {
                    return attribute.DisplayName;
                }
            }

            // For example, a member named SingleFile with no DisplayName is shown as Single File.
            return value.ToString().ToDisplayString();
        }
        /// <summary>
        /// A DisplayName from MemberVisibleAttribute maps back to its member, so "C#" gives CSharp.
        /// Other text has all spaces stripped and is parsed case-insensitively, so "Generate Async"
        /// maps back to GenerateAsync. Non-enum targets throw.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,System.Globalization.CultureInfo culture)
        {
            if(value == null)
            {
                return null;
            }
            var memberName = value.ToString().Replace(" ", "");
            if(targetType.IsEnum)
            {
                foreach (var field in targetType.GetFields())
                {
                    var attribute = Attribute.GetCustomAttribute(field, typeof(MemberVisibleAttribute)) as MemberVisibleAttribute;
                    // The comparison uses the raw text before spaces are removed, so a display
                    // name must match exactly, case included.
                    if (attribute != null && attribute.DisplayName == value.ToString())
                    {
                        // GetValue(null) reads the static enum constant; the instance value__
                        // field that GetFields also returns has no attribute, so it never matches.
                        return field.GetValue(null);
                    }
                }
                // Enum.Parse throws ArgumentException when the stripped text names no member.
                return Enum.Parse(targetType, memberName, true);
            }

            throw new NotSupportedException(string.Format("Value '{0}' is not a member of enum '{1}'", value, targetType.Name));
        }
        #endregion
    }
}
