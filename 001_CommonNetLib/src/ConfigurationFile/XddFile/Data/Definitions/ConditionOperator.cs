/*
 * Lists the comparison operators used by condition values and enumeration entries; Undefined is
 * value zero.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    [Serializable]
    public enum ConditionOperator
    {
        Undefined,

        Equal,

        Greater,

        GreaterEqual,

        Less,

        LessEqual,

        Unequal,

        InRange
    }
}
