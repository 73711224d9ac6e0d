namespace CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions
{
    /// <summary>
    /// Read path choice; Cache avoids bus traffic but may return stale values.
    /// </summary>
    public enum ReadAccessMode
    {
        Online,         /* Read parameter via bus communication */
        OnlineTryFast,  /* Read parameter via bus communication expediting cyclic messages */
        Cache           /* Read parameter from memory */
    }
}
