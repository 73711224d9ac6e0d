using System.Linq;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.UserMessages;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.UserMessages
{
    public partial class UserMessageVariableLabel : IUserMessageElement
    {
        /// <summary>
        /// The first label of the referenced structure variable; null until the reference is
        /// dereferenced.
        /// </summary>
        public string GetMessageText()
        {
            return (StructureVariableReference?.Object as IStructureVariable)?.Labels.FirstOrDefault()?.Content;
        }
    }
}
