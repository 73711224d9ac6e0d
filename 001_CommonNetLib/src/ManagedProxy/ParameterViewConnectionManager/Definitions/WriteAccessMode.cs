namespace CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions
{
    /// <summary>
    /// Writes only go over the bus.
    /// </summary>
    public enum WriteAccessMode
    {
        Online /* Write parameter via bus communication */
    }
}
