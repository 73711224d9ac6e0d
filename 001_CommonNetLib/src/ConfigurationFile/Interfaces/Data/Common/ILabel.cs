/*
 * A text together with the language it is written in.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Common
{
    public interface ILabel
    {
        string Content { get; }
        string Language { get; }
    }
}
