namespace CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes
{
    /// <summary>
    ///     PDO directions a parameter can be mapped to, as the host reports them.
    /// </summary>
    public enum PdoMapping
    {
        Unknown,
        Receive,
        Transmit,
        ReceiveTransmit,
        TransmitReceive
    }
}
