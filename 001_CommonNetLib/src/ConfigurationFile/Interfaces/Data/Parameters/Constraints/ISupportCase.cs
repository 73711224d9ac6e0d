/*
 * One case of conditional support, given as a list of conditions.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints
{
    public interface ISupportCase
    {
        List<ICondition> Conditions { get; }
    }
}
