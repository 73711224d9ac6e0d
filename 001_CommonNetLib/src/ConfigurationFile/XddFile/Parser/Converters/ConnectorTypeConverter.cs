/*
 * Turns a connector type string into a ConnectorType; only "Sensor" and "General" match,
 * case-sensitively, and every other value, null included, becomes Undefined rather than raising an
 * error.
 */
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Converters
{
    public static class ConnectorTypeConverter
    {
        public static ConnectorType Convert(string type)
        {
            switch (type)
            {
                case "Sensor":
                    return ConnectorType.Sensor;

                case "General":
                    return ConnectorType.General;

                default:
                    return ConnectorType.Undefined;
            }
        }
    }
}
