namespace CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces
{
    /// <summary>
    ///     A parameter whose values are rounded to a multiple of an increment.
    /// </summary>
    public interface IParameterRounding
    {
        double RoundingIncrement { get; }
    }
}
