/*
 * Lists restrictions; None is value zero, so an unset restriction reads as None.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    [Serializable]
    public enum Restriction
    {
        None,

        NotAvailable
    }
}
