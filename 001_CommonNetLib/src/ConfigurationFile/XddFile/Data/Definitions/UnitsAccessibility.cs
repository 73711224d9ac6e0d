/*
 * Lists unit accessibility levels, Controller or Axis; Undefined is value zero.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    [Serializable]
    public enum UnitsAccessibility
    {
        Undefined,

        Controller,

        Axis
    }
}
