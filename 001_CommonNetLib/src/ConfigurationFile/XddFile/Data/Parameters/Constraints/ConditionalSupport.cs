/*
 * Groups a unique id, a list of support cases and a reference to a communication error; each
 * support case carries its own list of conditions.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    [Serializable]
    public class ConditionalSupport : IConditionalSupport
    {
        /// <summary>
        /// The caller's list is kept as the same instance, so later changes to it show in
        /// SupportCases.
        /// </summary>
        public ConditionalSupport(string uniqueId, List<ISupportCase> supportCases, IDataElementReference communicationErrorReference)
        {
            this.UniqueId = uniqueId;
            this.SupportCases = supportCases;
            this.CommunicationErrorReference = communicationErrorReference;
        }

        public string UniqueId { get; }
        public List<ISupportCase> SupportCases { get; }
        public IDataElementReference CommunicationErrorReference { get; }
    }
}
