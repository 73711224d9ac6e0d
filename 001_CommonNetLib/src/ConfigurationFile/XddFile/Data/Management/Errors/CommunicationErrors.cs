/*
 * Wraps the list of communication errors for a configuration. The list is stored by reference, not
 * copied, and the property exposes it both for reading and for in-place changes.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Communication;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Errors
{
    public class CommunicationErrors : ICommunicationErrors
    {
        public CommunicationErrors(List<ICommunicationError> communicationErrorList)
        {
            CommunicationErrorList = communicationErrorList;
        }

        public List<ICommunicationError> CommunicationErrorList { get; }
    }
}
