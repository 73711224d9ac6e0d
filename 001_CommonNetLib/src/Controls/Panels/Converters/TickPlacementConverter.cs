/*
 * Maps a placement name string to a WPF TickPlacement for one-way bindings; ConvertBack throws, so
 * two-way use is not supported.
 */
namespace CommonNetLib.Controls.Panels.Converters
{
   using System;
   using System.Windows.Controls.Primitives;
   using System.Windows.Data;

   public class TickPlacementConverter : IValueConverter
   {
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         // BottomRight is the result for null, empty, non-string or unmatched input, and matching
         // is case-sensitive, so "both" also yields BottomRight.
         var tickPlacement = TickPlacement.BottomRight;

         var aliasingPlacement = value as string;
         if (!string.IsNullOrEmpty(aliasingPlacement))
         {
            switch (aliasingPlacement)
            {
               case "None":
               tickPlacement = TickPlacement.None;
               break;

               case "Both":
               tickPlacement = TickPlacement.Both;
               break;

               case "TopLeft":
               tickPlacement = TickPlacement.TopLeft;
               break;
            }
         }

         return tickPlacement;
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
