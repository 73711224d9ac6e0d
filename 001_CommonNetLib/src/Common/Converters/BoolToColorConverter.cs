/*
 * Turns a bound bool into a brush for WPF bindings. False gives a red brush; true or null gives
 * black. Converting back always yields null.
 */
namespace CommonNetLib.Common.Converters
{
  using System;
  using System.Globalization;
  using System.Windows.Data;
  using System.Windows.Media;
  
  public class BoolToColorConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      SolidColorBrush retVal = new SolidColorBrush(Colors.Black);
      
      // A non-null value that is not a bool makes this cast throw.
      if (value != null && !(bool)value)
        retVal = new SolidColorBrush(Colors.Red);
      
      return retVal;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return null;
    }
  }
}
