/*
 * Lists how a parameter value is formatted; Unknown is value zero and so the default.
 */
using System;

namespace CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes
{
    [Serializable]
    public enum ValueFormat
    {
        Unknown,

        Default,

        Dec,

        Hex,

        Float,

        Ascii,

        Enum
    }
}
