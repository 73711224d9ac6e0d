/*
 * Holds references to user levels as a plain list of data-element references.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints
{
    public interface IUserLevels
    {
        List<Common.IDataElementReference> UserLevelReferences { get; }
    }
}
