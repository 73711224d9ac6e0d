namespace CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes
{
    /// <summary>
    ///     Access right of a parameter as the host reports it.
    /// </summary>
    public enum AccessType
    {
        Unknown,
        NoAccess,
        Read,
        Write,
        ReadWrite,
        Const
    }
}
