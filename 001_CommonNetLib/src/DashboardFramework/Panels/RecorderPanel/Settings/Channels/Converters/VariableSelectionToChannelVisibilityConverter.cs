/*
 * WPF value converter that collapses an element when the bound string equals the localized "none"
 * label and leaves it visible otherwise. It is the visibility counterpart of the activity
 * converter and does not convert back.
 */
using CommonNetLib.Common;
using CommonNetLib.Themes;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.Converters
{
   public class VariableSelectionToChannelVisibilityConverter : IValueConverter
   {
      public string LabelNone
      {
         get
         {
            if (ResourceDictionaries.ResourceDictionary.Contains(ResourceKeys.LabelNoneKey))
            {
               return (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelNoneKey];
            }
            return null;
         }
      }

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         Visibility retVal = Visibility.Visible;
         // Collapsed rather than Hidden, so the element also gives up its layout space. Without
         // the resource entry, only a null value collapses.
         if ((string)value == LabelNone)
         {
            retVal = Visibility.Collapsed;
         }
         return retVal;
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
