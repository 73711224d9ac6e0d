/*
 * Any element of the device description that can produce a copy of itself.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Common
{
    public interface IDataElement
    {
        IDataElement Clone();
    }
}
