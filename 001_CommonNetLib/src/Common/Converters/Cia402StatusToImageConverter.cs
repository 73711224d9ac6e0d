/*
 * Maps a Cia402Status value to a WPF pack URI string for one of three icons in the ResourcesNetLib
 * assembly, for use as an image source in bindings. Converting back always gives null.
 */
namespace CommonNetLib.Common.Converters
{
  using System;
  using System.Globalization;
  using System.Windows.Data;
  using CommonNetLib.ManagedProxy.StatusManager.Definitions;

  public class Cia402StatusToImageConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Stays empty when the value is not a Cia402Status, including when it is null.
      var source = string.Empty;

      if (value is Cia402Status)
      {
        switch ((Cia402Status) value)
        {
          // The enabled state has one icon, fault has its own, and every other state uses the
          // default icon.
          case Cia402Status.Enabled:
            source = "pack://application:,,,/ResourcesNetLib;component/Resources/ico/state2.png";
            break;

          case Cia402Status.Fault:
            source = "pack://application:,,,/ResourcesNetLib;component/Resources/ico/state3.png";
            break;

          default:
            source = "pack://application:,,,/ResourcesNetLib;component/Resources/ico/state1.png";
            break;
        }
      }

      return source;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return null;
    }
  }
}
