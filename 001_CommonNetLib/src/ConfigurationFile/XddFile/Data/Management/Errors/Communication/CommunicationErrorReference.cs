/*
 * Marks a reference to a communication error by its unique id. It always passes
 * DereferencingType.Clone to DataElementReference, so the id is the only input that varies.
 */
using System;
using CommonNetLib.ConfigurationFile.XddFile.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Errors.Communication
{
    [Serializable]
    public class CommunicationErrorReference : DataElementReference
    {
        public CommunicationErrorReference(string referencedUniqueId) : base(referencedUniqueId,
            DereferencingType.Clone)
        {
        }
    }
}
