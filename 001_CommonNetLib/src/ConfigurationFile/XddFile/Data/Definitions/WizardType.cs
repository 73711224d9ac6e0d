/*
 * Lists wizard kinds, diagnostic or tuning; Undefined is value zero.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    [Serializable]
    public enum WizardType
    {
        Undefined,

        Diagnostic,

        Tuning
    }
}
