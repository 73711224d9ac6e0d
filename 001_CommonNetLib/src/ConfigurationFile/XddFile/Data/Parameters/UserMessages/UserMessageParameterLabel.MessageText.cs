using System.Linq;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.UserMessages;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.UserMessages
{
    public partial class UserMessageParameterLabel : IUserMessageElement
    {
        /// <summary>
        /// The first label of the referenced parameter; null until the reference is dereferenced.
        /// </summary>
        public string GetMessageText()
        {
            return (ParameterReference?.Object as IParameterEntryBase)?.Labels.FirstOrDefault()?.Content;
        }
    }
}
