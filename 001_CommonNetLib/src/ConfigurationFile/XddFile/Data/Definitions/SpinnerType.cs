/*
 * Lists spinner stepping kinds, by delta or by factor; Undefined is value zero.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    [Serializable]
    public enum SpinnerType
    {
        Undefined,

        Delta,

        DeltaDecimalWhenPressed,

        Factor,

        FactorWhenPressed
    }
}
