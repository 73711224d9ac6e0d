/*
 * A reference to a data element by unique id, with Object for the element and Dereference taking a
 * repository.
 */
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Common
{
    public interface IDataElementReference
    {
        string UniqueId { get; }
        IDataElement Object { get; }
        DereferencingType DereferencingType { get; set; }
        bool Dereference(IDataElementRepository dataElementRepository);
    }
}
