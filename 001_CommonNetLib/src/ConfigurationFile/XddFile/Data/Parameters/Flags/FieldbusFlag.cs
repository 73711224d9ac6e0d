using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Flags;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Flags
{
    /// <summary>
    /// Defines the fieldbus the parameter is associated with.
    /// </summary>
    [Serializable]
    public class FieldbusFlag : IFieldbus
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">Fieldbus type.</param>
        /// <param name="restriction">Restriction of the Fieldbus.</param>
        public FieldbusFlag(FieldbusType type, Restriction restriction)
        {
            // Both values are passed as they are and neither can be null. No combination of
            // fieldbus type and restriction is rejected here.
            Type = type;
            Restriction = restriction;
        }

        #region Implementation of IFieldbus

        /// <summary>
        /// Fieldbus type.
        /// </summary>
        public FieldbusType Type { get; }

        /// <summary>
        /// Restriction of the Fieldbus.
        /// </summary>
        public Restriction Restriction { get; }

        #endregion
    }
}
