/*
 * Describes one unit by a multiplier, offset, decimal places and rounding increment. It also holds
 * labels, a configuration, a structure-variable reference, and conditional support given inline or
 * by reference.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units
{
    public interface IUnit
    {
        string UniqueId { get; }

        Common.IDataElementReference StructureVariableReference { get; }

        double Multiplier { get; }

        double Offset { get; }

        int DecimalPlaces { get; }

        double RoundingIncrement { get; }

        Common.IConfiguration Configuration { get; }

        Constraints.IConditionalSupport ConditionalSupport { get; }

        Common.IDataElementReference ConditionalSupportReference { get; }

        List<Common.ILabel> Labels { get; }
    }
}
