/*
 * Declares a device description source with a parameterless constructor.
 */
using CommonNetLib.ConfigurationFile.Interfaces;

namespace CommonNetLib.ConfigurationFile.XddFile
{
    public partial class XddFile : IDeviceDescriptionSource
    {
        public XddFile()
        {
        }
    }
}
