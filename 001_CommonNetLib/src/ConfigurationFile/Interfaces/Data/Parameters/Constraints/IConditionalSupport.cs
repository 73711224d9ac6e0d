/*
 * Groups support cases, each a list of conditions, under a unique id, together with a
 * communication-error reference.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints
{
    public interface IConditionalSupport
    {
        string UniqueId { get; }

        List<ISupportCase> SupportCases { get; }

        Common.IDataElementReference CommunicationErrorReference { get; }
    }
}
