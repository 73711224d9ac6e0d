/*
 * Lists the value kinds a parameter may have; Unknown is value zero and so the default of an unset
 * field.
 */
using System;

namespace CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes
{
    [Serializable]
    public enum DataType
    {
        Unknown,

        Int8,

        Int16,

        Int32,

        Int64,

        UInt8,

        UInt16,

        UInt32,

        UInt64,

        Float,

        String,

        Domain,

        Array,

        Enum,

        Struct,

        Boolean
    }
}
