using System.Collections.ObjectModel;

namespace CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces
{
    /// <summary>
    ///     A parameter that accepts values outside its range as well.
    /// </summary>
    public interface IParameterExtendedRange
    {
        ObservableCollection<long> IntValueExtendedRange { get; }
    }
}
