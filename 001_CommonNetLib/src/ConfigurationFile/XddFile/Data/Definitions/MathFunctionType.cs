/*
 * Lists the operations a math function can apply; Unknown is value zero and so the default.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    [Serializable]
    public enum MathFunctionType
    {
        Unknown,

        Addition,

        Subtraction,

        Multiplication,

        Division,

        Exp2,

        Log2
    }
}
