/*
 * Lists rounding modes; Round is value zero, so an unset mode reads as Round.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    [Serializable]
    public enum MathFunctionMode
    {
        Round,

        Ceiling,

        Floor
    }
}
