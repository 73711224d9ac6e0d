/*
 * Picks a foreground brush for a parameter control from a multi-binding whose values are
 * positional: 0 is the ReadOnlyMode, 1 the read-only flag, 2 the ContainerMode and 3 a cell brush.
 * Gray wins over everything, then the data-grid cell brush, then black.
 */
namespace CommonNetLib.Controls.Parameters.Classes
{
   using System;
   using System.Globalization;
   using System.Windows.Data;
   using System.Windows.Media;

   public class ParameterReadOnlyModeConverter : IMultiValueConverter
   {
      #region IMultiValueConverter Member

      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         var readOnlyMode = GetReadOnlyMode(values);
         var isReadOnly = GetIsReadOnly(values);
         var containerMode = GetContainerMode(values);

         // Gray needs both a Grayed mode and a true read-only flag; for example, Grayed with false
         // falls through to the container check.
         if (readOnlyMode == ReadOnlyMode.Grayed && isReadOnly)
         {
            return new SolidColorBrush(Colors.LightGray);
         }

         // Inside a data grid the bound cell brush is used, or black when slot 3 is missing or not
         // a Brush.
         if (containerMode == ContainerMode.DataGrid)
         {
            return GetCellForeground(values);
         }

         return new SolidColorBrush(Colors.Black);
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         throw new Exception("Not implemented");
      }

      #endregion IMultiValueConverter Member

      #region Private Methods

      /// <summary>
      /// Missing or wrongly typed slots fall back to Default, false, Default and black, so a
      /// binding with fewer values still converts.
      /// </summary>
      private ReadOnlyMode GetReadOnlyMode(object[] values)
      {
         var readOnlyMode = ReadOnlyMode.Default;

         var readOnlyModeValue = GetValue(values, 0);
         if (readOnlyModeValue is ReadOnlyMode)
         {
            readOnlyMode = (ReadOnlyMode)readOnlyModeValue;
         }

         return readOnlyMode;
      }

      private bool GetIsReadOnly(object[] values)
      {
         var isReadOnly = false;

         var isReadOnlyValue = GetValue(values, 1);
         if (isReadOnlyValue is bool)
         {
            isReadOnly = (bool)isReadOnlyValue;
         }

         return isReadOnly;
      }

      private ContainerMode GetContainerMode(object[] values)
      {
         var containerMode = ContainerMode.Default;

         var containerModeValue = GetValue(values, 2);
         if (containerModeValue is ContainerMode)
         {
            containerMode = (ContainerMode)containerModeValue;
         }

         return containerMode;
      }

      private Brush GetCellForeground(object[] values)
      {
         var brush = new SolidColorBrush(Colors.Black);

         var foregroundBrush = GetValue(values, 3) as Brush;
         if (foregroundBrush != null)
         {
            return foregroundBrush;
         }

         return brush;
      }

      /// <summary>
      /// Returns null instead of throwing for an index past the end; with three values, index 3
      /// fails the check 3 &gt;= 4 and yields null.
      /// </summary>
      private object GetValue(object[] values, int index)
      {
         object value = null;
         if (values.Length >= index + 1)
         {
            value = values[index];
         }

         return value;
      }
      #endregion Private Methods
   }
}
