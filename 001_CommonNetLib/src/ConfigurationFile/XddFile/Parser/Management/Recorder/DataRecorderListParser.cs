using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder
{
    /// <summary>
    /// xml parser the recorder list tag
    /// </summary>
    public class DataRecorderListParser : Interfaces.Management.Recorder.IDataRecorderListParser
    {
        /// <summary>
        /// parser the recorder list xml node
        /// </summary>
        /// <param name="dataRecorderListNode">xml node that has to be parsed</param>
        /// <returns>parsed object</returns>
        public IDataRecorderList Parse(XmlNode dataRecorderListNode)
        {
            // An empty or childless list node yields a DataRecorderList with an empty collection
            // rather than null.
            List<IDataRecorder> dataRecorders = new List<IDataRecorder>();

            foreach (XmlNode subNode in dataRecorderListNode)
            {
                // Only recorder elements are collected; other children are skipped, and duplicates
                // are all kept in document order.
                if (subNode.Name == XmlConstants.ElementDataRecorder)
                {
                    IDataRecorder dataRecorder = ParseDataRecorder(subNode);
                    dataRecorders.Add(dataRecorder);
                }
            }

            return new DataRecorderList(dataRecorders);
        }

        private IDataRecorder ParseDataRecorder(XmlNode dataRecorderNode)
        {
            return CreateDataRecorderParser().Parse(dataRecorderNode);
        }

        /// <summary>
        /// method that create the data recorder parser xml object
        /// </summary>
        /// <returns>the data recorder parser object</returns>
        protected virtual Interfaces.Management.Recorder.IDataRecorderParser CreateDataRecorderParser()
        {
            return new DataRecorderParser();
        }
    }
}
