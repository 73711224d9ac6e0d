using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces
{
    /// <summary>
    /// Finds a data element of the device description by its unique id.
    /// </summary>
    public interface IDataElementRepository
    {
        IDataElement GetReferencedObject(string uniqueId);
    }
}
