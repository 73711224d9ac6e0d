namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes
{
    using System;

    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
    using ParameterType = CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes.DataType;

    #region Type: ParameterSimpleDataType

    /// <summary>
    /// Simple data types as defined in 2.6.27.4.2 of the CANopen XML Schema
    /// </summary>
    [Serializable]
    public class ParameterSimpleDataType : DataType
    {
        #region Global Public Methods
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">Parameter Type</param>
        public ParameterSimpleDataType(ParameterType type)
            : base(type)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">Parameter Type</param>
        /// <param name="size">Size of "Object"</param>
        public ParameterSimpleDataType(ParameterType type, Size size)
            : base(type, size)
        {
        }
        #endregion
    }
}
#endregion
