/*
 * Lists PDO mapping directions, with each combined order as its own member; Undefined is value
 * zero.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    [Serializable]
    public enum ParameterPdoMapping
    {
        Undefined,

        Transmit,

        Receive,

        TransmitReceive,

        ReceiveTransmit
    }
}
