using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    /// <summary>
    /// Unknown marks a format not recognised.
    /// </summary>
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
