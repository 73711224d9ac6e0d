/*
 * Serializes the visible line series of a plot model into an XML string, and can write that string
 * to a file. The root element "series" holds one "fixDivLineSeries" element for each visible
 * FixDivLineSeries. Each such element has title and trackerKey attributes and a "points" child
 * with one "point" element per data point, carrying x and y attributes. Export just calls
 * ExportToString and writes its result, so the file and the string always share the same format.
 */
using System;
using System.IO;
using System.Xml;
using CommonNetLib.ChartCtrl;
using CommonNetLib.ChartCtrl.Series;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Series;

namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Wpf
{
    /// <summary>
    /// Provides functionality to export PlotModels as XML.
    /// </summary>
    public static class XmlExporter
    {
        /// <summary>
        /// Exports the specified PlotModel to a string
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <returns>
        /// The model as string.
        /// </returns>
        public static string ExportToString(CommonNetLib.ChartCtrl.PlotModel model)
        {
            var result = string.Empty;
            
            var doc = new XmlDocument();
            XmlElement rootElmement = doc.CreateElement("series");

            // export each series
            foreach (CommonNetLib.ChartCtrl.Series.Series serie in model.Series)
            {
                // Hidden series are left out, so a model whose series are all hidden yields only
                // an empty root element.
                if (serie.IsVisible)
                {
                    // Only FixDivLineSeries instances are written; visible series of any other
                    // type are skipped without notice.
                    if (serie is FixDivLineSeries)
                    {
                        XmlElement serieElement = doc.CreateElement("fixDivLineSeries");
                        XmlAttribute titleElement = doc.CreateAttribute("title");
                        XmlAttribute trackerKeyElement = doc.CreateAttribute("trackerKey");
                        FixDivLineSeries s = serie as FixDivLineSeries;
                        titleElement.InnerText = s.Title;
                        trackerKeyElement.InnerText = s.TrackerKey;
                        serieElement.Attributes.Append(titleElement);
                        serieElement.Attributes.Append(trackerKeyElement);
                        XmlElement pointsElement = doc.CreateElement("points");
                        foreach (IDataPoint p in s.Points)
                        {
                            XmlElement pointElement = doc.CreateElement("point");
                            XmlAttribute xElement = doc.CreateAttribute("x");
                            XmlAttribute yElement = doc.CreateAttribute("y");
                            // Convert.ToString formats with the current culture, so 1.5 may appear
                            // as "1,5" on some systems.
                            xElement.InnerText = Convert.ToString(p.X);
                            yElement.InnerText = Convert.ToString(p.Y);
                            pointElement.Attributes.Append(xElement);
                            pointElement.Attributes.Append(yElement);
                            pointsElement.AppendChild(pointElement);
                        }
                        serieElement.AppendChild(pointsElement);
                        rootElmement.AppendChild(serieElement);
                    }
                }
            }
            // The document is built without an XML declaration, so OuterXml begins directly at the
            // root element.
            doc.AppendChild(rootElmement);
            result = doc.OuterXml;
            return result;
        }

        /// <summary>
        /// Exports the specified PlotModel to the specified path.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="fileName">
        /// Name of the file.
        /// </param>
        public static void Export(CommonNetLib.ChartCtrl.PlotModel model, string fileName)
        {
            // StreamWriter overwrites any existing file, and the using block flushes and closes it
            // even if writing throws.
            using (var writer = new StreamWriter(fileName))
            {
                writer.Write(XmlExporter.ExportToString(model));
            }
        }
    }
}
