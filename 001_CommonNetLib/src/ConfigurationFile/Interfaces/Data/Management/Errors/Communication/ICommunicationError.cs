/*
 * A communication error with unique id, name, error code kept as text, and its labels.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Communication
{
    public interface ICommunicationError
    {
        string UniqueId { get; }
        string Name { get; }
        string ErrorCode { get; }
        List<ILabel> Labels { get; }
    }
}
