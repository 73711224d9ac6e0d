/*
 * Negates a bound bool in both directions. Convert accepts a bool or bool? target and throws for
 * any other target type. ConvertBack accepts only a bool target, so a two-way binding to a bool?
 * property throws on the way back.
 */
namespace CommonNetLib.Common.Converters
{
  using System;
  using System.Globalization;
  using System.Windows.Data;

  public class BoolToOppositeBoolConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (targetType == typeof (bool?))
      {
        // A null value stays null, since negating an empty bool? gives an empty result.
        var nullable = (bool?) value;

        return !nullable;
      }

      if (targetType != typeof (bool)) throw new InvalidOperationException("The target must be a boolean or nullable bool");

      if (value == null) return null;

      return !(bool) value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (targetType != typeof (bool)) throw new InvalidOperationException("The target must be a boolean");

      if (value == null) return null;

      return !(bool) value;
    }
  }
}
