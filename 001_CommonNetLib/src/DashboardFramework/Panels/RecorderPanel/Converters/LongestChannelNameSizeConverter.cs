/*
 * Computes the pixel width of the widest legend title in a given text block's font. It is a
 * multi-binding converter whose first value is the FixDivLegendItems collection and whose second
 * is the TextBlock, the reverse order of LongestChannelNameConverter. The result is a double;
 * converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

using CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel.Classes;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Converters
{
    public class LongestChannelNameSizeConverter : IMultiValueConverter
    {
        private Size MeasureString(TextBlock textBlock, string candidate)
        {
            Size size;

            size = new Size();

            // Null or empty titles and a missing TextBlock give a zero size, so they never become
            // the widest.
            if (textBlock != null && !string.IsNullOrEmpty(candidate))
            {
                var formattedText = new FormattedText(
                    candidate,
                    CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch),
                    textBlock.FontSize,
                    Brushes.Black);

                size = new Size(formattedText.Width, formattedText.Height);
            }

            return size;
        }

        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            double width = 0;
            Size largestSize = new Size(0, 0);

            // Without the collection as the first value the converter returns 0, and an empty
            // collection gives the same result.
            if (value.Length > 1 && value[0] is FixDivLegendItems)
            {
                var channelItems = value[0] as FixDivLegendItems;
                TextBlock textBlock = value[1] as TextBlock;

                foreach (var channelItem in channelItems)
                {
                    Size itemSize = MeasureString(textBlock, channelItem.Title);

                    // Only the width is returned; for titles measuring 30, 72 and 50 the result is
                    // 72.
                    if (itemSize.Width > largestSize.Width)
                    {
                        width = itemSize.Width;
                        largestSize = itemSize;
                    }
                }
            }

            return width;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
