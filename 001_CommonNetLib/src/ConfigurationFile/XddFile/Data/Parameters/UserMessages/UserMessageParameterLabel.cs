/*
 * Part of a user message that points at a parameter, and optionally a structure variable, through
 * two references. Both references are stored as given, with null passing through. It has the same
 * shape as UserMessageVariableLabel, and only the interface it implements tells the two apart.
 */
using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.UserMessages;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.UserMessages
{
    [Serializable]
    public partial class UserMessageParameterLabel : IUserMessageParameterLabel
    {
        #region Properties
        public IDataElementReference ParameterReference { get; }
        public IDataElementReference StructureVariableReference { get; }
        #endregion

        #region Life-cycle
        public UserMessageParameterLabel(IDataElementReference parameterReference, IDataElementReference structureVariableReference)
        {
            ParameterReference = parameterReference;
            StructureVariableReference = structureVariableReference;
        }
        #endregion

    }
}
