/*
 * Holds unit groups as one list of IUnits.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units
{
    public interface IUnitsList
    {
        List<IUnits> Units { get; }
    }
}
