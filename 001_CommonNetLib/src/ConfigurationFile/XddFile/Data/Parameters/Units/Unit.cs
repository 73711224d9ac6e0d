using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Units
{
    /// <summary>
    /// Defines a unit.
    /// </summary>
    [Serializable]
    public class Unit : IUnit, IDataElement
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uniqueId">Unique string identifier to reference this unit in external elements.</param>
        /// <param name="structureVariableReference">Reference to a StructureVariableReference to be displayed instead of the unit.</param>
        /// <param name="multiplier">Multiplier to be applied on a value.</param>
        /// <param name="offset">Offset to be added on a value.</param>
        /// <param name="decimalPlaces">Decimal places to print.</param>
        /// <param name="roundingIncrement">Rounding increment to be applied on a value.</param>
        /// <param name="configuration">Unit configuration.</param>
        /// <param name="conditionalSupport">Conditional support when structure variable reference is not defined.</param>
        /// <param name="conditionalSupportReference">Conditional support reference when structure variable reference is not defined.</param>
        /// <param name="labels">Labels corresponding to the unit.</param>
        public Unit(string uniqueId, IDataElementReference structureVariableReference, double multiplier,
            double offset, int decimalPlaces, double roundingIncrement, IConfiguration configuration,
            IConditionalSupport conditionalSupport, IDataElementReference conditionalSupportReference,
            List<ILabel> labels)
        {
            // Every argument is stored as given, with no null check and no validation, so a unit
            // built from a partly filled element keeps its nulls. Multiplier, offset, decimal
            // places and rounding increment are not checked for range either. A zero multiplier or
            // a zero or negative rounding increment is accepted here and only matters to code that
            // applies them to a value.
            UniqueId = uniqueId;
            StructureVariableReference = structureVariableReference;
            Multiplier = multiplier;
            Offset = offset;
            DecimalPlaces = decimalPlaces;
            RoundingIncrement = roundingIncrement;
            Configuration = configuration;
            ConditionalSupport = conditionalSupport;
            ConditionalSupportReference = conditionalSupportReference;
            // The labels list is kept by reference, not copied. Changes the caller makes to it
            // afterwards show through Labels, and Labels may be null if null was passed. The
            // property has no setter, but the list it returns can still be changed in place, so
            // the object is only shallowly immutable.
            Labels = labels;
        }

        #region Implementation of IUnit

        /// <summary>
        /// Unique string identifier to reference this unit in external elements.
        /// </summary>
        public string UniqueId { get; }

        /// <summary>
        /// Reference to a StructureVariableReference to be displayed instead of the unit.
        /// </summary>
        public IDataElementReference StructureVariableReference { get; }

        /// <summary>
        /// Multiplier to be applied on a value.
        /// </summary>
        public double Multiplier { get; }

        /// <summary>
        /// Offset to be added on a value.
        /// </summary>
        public double Offset { get; }

        /// <summary>
        /// Decimal places to print.
        /// </summary>
        public int DecimalPlaces { get; }

        /// <summary>
        /// Rounding increment to be applied on a value.
        /// </summary>
        public double RoundingIncrement { get; }

        /// <summary>
        /// Unit configuration.
        /// </summary>
        public IConfiguration Configuration { get; }

        /// <summary>
        /// Conditional support when structure variable reference is not defined.
        /// </summary>
        public IConditionalSupport ConditionalSupport { get; }

        /// <summary>
        /// Conditional support reference when structure variable reference is not defined.
        /// </summary>
        public IDataElementReference ConditionalSupportReference { get; }

        /// <summary>
        /// Labels corresponding to the unit.
        /// </summary>
        public List<ILabel> Labels { get; }

        #endregion

        /// <summary>
        /// A shallow copy; the parsed parts are not changed after parsing.
        /// </summary>
        public IDataElement Clone()
        {
            return (IDataElement)MemberwiseClone();
        }
    }
}
