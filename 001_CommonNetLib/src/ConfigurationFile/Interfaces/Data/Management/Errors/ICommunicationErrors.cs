/*
 * Holds the list of communication errors of the device manager.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Communication;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors
{
    public interface ICommunicationErrors
    {
        List<ICommunicationError> CommunicationErrorList { get; }
    }
}
