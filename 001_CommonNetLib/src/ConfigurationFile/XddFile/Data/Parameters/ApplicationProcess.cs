using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters
{
    class ApplicationProcess : IApplicationProcess
    {
        public IParameterDictionary ParameterDictionary { get; }

        public ApplicationProcess()
        {
        }
    }
}
