/*
 * WPF value converter that returns true when the bound string differs from the localized "none"
 * label, so a channel counts as active once a real variable is chosen. Converting back is not
 * supported.
 */
using CommonNetLib.Common;
using CommonNetLib.Themes;
using System;
using System.Globalization;
using System.Windows.Data;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.Converters
{
   public class VariableSelectionToChannelActivityConverter : IValueConverter
   {
      public string LabelNone
      {
         get
         {
            // If the resource key is missing, the label is null, so only a null value converts to
            // false.
            if (ResourceDictionaries.ResourceDictionary.Contains(ResourceKeys.LabelNoneKey))
            {
               return (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelNoneKey];
            }
            return null;
         }
      }

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         return ((string)value != LabelNone);
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
