/*
 * Lists user roles from Developer to Observer; Undefined is value zero.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    [Serializable]
    public enum UserLevelRole
    {
        Undefined,

        Developer,

        Engineer,

        Operator,

        Observer
    }
}
