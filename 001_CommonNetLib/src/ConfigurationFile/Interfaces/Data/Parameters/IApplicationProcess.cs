namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters
{
    /// <summary>
    /// Entry point to the parameter dictionary.
    /// </summary>
    public interface IApplicationProcess
    {
        IParameterDictionary ParameterDictionary { get; }
    }
}
