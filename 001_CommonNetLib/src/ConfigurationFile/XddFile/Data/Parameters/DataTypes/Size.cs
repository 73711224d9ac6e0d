using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes
{
    /// <summary>
    /// Represents a size of a data type.
    /// </summary>
    [Serializable]
    public class Size : ISize
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="unit">Size unit.</param>
        /// <param name="value">Value of the size.</param>
        public Size(SizeUnit unit, ulong value)
        {
            // The value is an unsigned 64-bit integer, so it cannot be negative, and zero is
            // accepted. Its meaning depends on the unit that comes with it, so the value alone
            // does not give a byte or bit count.
            Unit = unit;
            Value = value;
        }

        #region Implementation of ISize

        /// <summary>
        /// Size unit.
        /// </summary>
        public SizeUnit Unit { get; }

        /// <summary>
        /// Value of the size.
        /// </summary>
        public ulong Value { get; }
        #endregion
    }
}
