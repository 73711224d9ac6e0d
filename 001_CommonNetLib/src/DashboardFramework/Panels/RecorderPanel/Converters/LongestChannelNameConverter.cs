/*
 * Picks which legend title would be drawn widest in the font of a given text block. It is a
 * multi-binding converter whose first value is the TextBlock and whose second is the
 * FixDivLegendItems collection. Convert measures every title through MeasureString and returns the
 * widest title as a string; converting back is not supported.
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
    public class LongestChannelNameConverter : IMultiValueConverter
    {
        /// <summary>
        /// Returns a zero size when either argument is null, while an empty string is still
        /// measured. The brush has no effect on the measured size.
        /// </summary>
        private Size MeasureString(TextBlock textBlock, string candidate)
        {
            Size size = new Size(0, 0);

            if (textBlock != null && candidate != null)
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

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string longestTitle = string.Empty;
            Size largestSize = new Size(0, 0);

            // Fewer than two values, or a second value that is not the collection, yields an empty
            // string. A missing TextBlock makes every width zero, so the result is empty as well.
            if (values.Length > 1 && values[1] is FixDivLegendItems)
            {
                var channelItems = values[1] as FixDivLegendItems;
                TextBlock textBlock = values[0] as TextBlock;

                foreach (var channelItem in channelItems)
                {
                    Size itemSize = MeasureString(textBlock, channelItem.Title);

                    // Strictly greater keeps the first of equally wide titles: widths 40, 55, 55
                    // return the second title.
                    if (itemSize.Width > largestSize.Width)
                    {
                        longestTitle = channelItem.Title;
                        largestSize = itemSize;
                    }
                }
            }

            return longestTitle;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
