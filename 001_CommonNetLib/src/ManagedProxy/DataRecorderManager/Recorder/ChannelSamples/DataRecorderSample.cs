namespace CommonNetLib.ManagedProxy.DataRecorderManager.Recorder.ChannelSamples
{
    using System.Xml;

    /// <summary>
    /// Data recorder sample.
    /// </summary>
    public class DataRecorderSample
    {
        #region Public properties

        /// <summary>
        /// Gets or sets the value of a sample.
        /// </summary>
        public double Value { get; private set; }

        /// <summary>
        /// Gets or sets the timestamp of a sample.
        /// </summary>
        public double Timestamp { get; set; }

        #endregion Public properties
        

        /// <summary>
        /// Initializes the content of this class using Xml node.
        /// </summary>
        /// <param name="sampleNode">Xml node with config data.</param>
        public void Serialize(XmlNode sampleNode)
        {
            // A null node, or a missing child node, leaves that property at its current value.
            if (sampleNode != null)
            {
                // Value
                var nodeValue = sampleNode.SelectSingleNode("value");
                if (nodeValue != null)
                {
                    Value = System.Convert.ToDouble(nodeValue.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                }

                // Timestamp
                var nodeTimestamp = sampleNode.SelectSingleNode("timestamp");
                if (nodeTimestamp != null)
                {
                    // The timestamp is parsed with the invariant culture, in the same way as the
                    // value.
                    Timestamp = System.Convert.ToDouble(nodeTimestamp.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }

        // Explicit operators

        /// <summary>
        /// Converts a sample proxy to a sample.
        /// </summary>
        /// <param name="proxy">Sample proxy to convert.</param>
        /// <returns>Converted sample.</returns>
        public static explicit operator DataRecorderSample(DataRecorderSampleProxy proxy)
        {
            // Each getter returns 0 when the proxy has no callback, so a failed read looks like a
            // real 0.0 sample.
            var sample = new DataRecorderSample()
            {
                Value = proxy.GetValue(),
                Timestamp = proxy.GetTimestamp()
            };

            return sample;
        }


    }
}
