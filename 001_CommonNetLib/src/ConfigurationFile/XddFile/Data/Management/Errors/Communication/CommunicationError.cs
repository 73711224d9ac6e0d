/*
 * Immutable record of one communication error: a unique id, a name, an error code kept as a
 * string, and a list of labels. The constructor assigns the fields in a different order from its
 * parameters, which has no effect on the result.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Communication;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Errors.Communication
{
    public class CommunicationError : ICommunicationError
    {
        public CommunicationError(string uniqueId, string name, string errorCode, List<ILabel> labels)
        {
            UniqueId = uniqueId;
            ErrorCode = errorCode;
            Labels = labels;
            Name = name;
        }

        public string UniqueId { get; }

        public string Name { get; }

        public string ErrorCode { get; }

        public List<ILabel> Labels { get; }
    }
}
