/*
 * Tracker hit result that covers several series at once: it keeps a list of series and a parallel
 * list of their data points. Its text gives one line per series with that series' Y value, then a
 * closing time line built from the first point's X value.
 */
using System.Collections.ObjectModel;
using CommonNetLib.ChartCtrl.Series;
using CommonNetLib.Themes;

namespace CommonNetLib.ChartCtrl
{
    public class AllInOneTrackerHitResult : TrackerHitResult
    {
        private const string DefaultFormatString = "{0}: {1} {2}";

        /// <summary>
        /// The base class gets no single series. DataPoints starts empty and must be filled so that
        /// DataPoints[i] belongs to Series[i] before ToString runs.
        /// </summary>
        public AllInOneTrackerHitResult(Collection<Series.Series> series, IDataPoint dp, ScreenPoint sp, object item = null, double index = -1, string text = null)
            : base(null, dp, sp, item, index, text)
        {
            Series = series;
            DataPoints = new Collection<IDataPoint>();
        }

        public Collection<IDataPoint> DataPoints { get; set; }

        public Collection<Series.Series> Series { get; set; }

        public override string ToString()
        {
            var retVal = string.Empty;
            int index = 0;
            foreach (Series.Series s in Series)
            {
                // Each line is the Y value of the point at the same index scaled by the Y axis
                // multiplier. For example, 2.5 with multiplier 1000 shows as 2500.
                retVal += StringHelper.Format(s.ActualCulture, DefaultFormatString, Item, s.Title, DataPoints[index].Y * YAxis.Multiplier, YAxis.Unit) + "\n";
                index++;
            }
            // The closing time line takes its culture from the first series and its X from the
            // first point, scaled by the X axis multiplier.
            retVal += StringHelper.Format(Series[0].ActualCulture, DefaultFormatString, Item, CommonNetLib.Common.ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelTime], DataPoints[0].X * XAxis.Multiplier, XAxis.Unit);
            return retVal;
        }
    }
}
