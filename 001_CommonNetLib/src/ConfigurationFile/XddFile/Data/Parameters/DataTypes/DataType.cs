namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes
{
    using System;

    using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
    using ParameterType = CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes.DataType;

    #region Type: DataType

    /// <summary>
    /// Simple data types as defined in 2.6.27.4.2 of the CANopen XML Schema
    /// </summary>
    [Serializable]
    public class DataType : IDataType, IDataElement
    {
        #region Global Public Methods
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">Parameter Type</param>
        public DataType(ParameterType type)
        {
            // Size stays null here.
            this.Type = type;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">Parameter Type</param>
        /// <param name="size">Size of "Object"</param>
        public DataType(ParameterType type, ISize size)
        {
            this.Type = type;
            this.Size = size;
        }
        #endregion

        #region Global Public Properties
        /// <summary>
        /// Size assigned to this type.
        /// </summary>
        public ISize Size
        {
            get; private set;
        }

        /// <summary>
        /// Value assigned to this type.
        /// </summary>
        public ParameterType Type
        {
            get;
            set;
        }
        #endregion

        #region Other Public Methods
        /// <summary>
        /// A shallow copy; the parsed parts are not changed after parsing.
        /// </summary>
        public IDataElement Clone()
        {
            return (IDataElement)this.MemberwiseClone();
        }

        /// <summary>
        /// Equals Method
        /// </summary>
        /// <param name="obj">Reference to the object to compare to.</param>
        /// <returns>True if equal.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj == this)
            {
                return true;
            }

            // Compares exact runtime types, so a ParameterSimpleDataType never equals a plain
            // DataType with the same kind and size, which keeps Equals symmetric.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            IDataType type = obj as IDataType;

            if (type != null)
            {
                // object.Equals treats two null sizes as equal and one null size as unequal,
                // otherwise it defers to the size's own Equals.
                return this.Type.Equals(type.Type) && object.Equals(this.Size, type.Size);
            }

            return false;
        }

        /// <summary>
        /// Returns unique HashCode
        /// </summary>
        /// <returns>HashCode combined from Type and Size</returns>
        public override int GetHashCode()
        {
            // A null size contributes 0, matching Equals. Type is settable and feeds the hash, so
            // it must not change while the object is a dictionary key.
            return this.Type.GetHashCode() ^ (this.Size == null ? 0 : this.Size.GetHashCode());
        }
        #endregion
    }
}
#endregion
