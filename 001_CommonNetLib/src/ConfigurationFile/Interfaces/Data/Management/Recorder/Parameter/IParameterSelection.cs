/*
 * Named selection of parameters: a unique id, the referenced parameters, and an IUserLevels
 * constraint from the parameter constraints namespace.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter
{
    public interface IParameterSelection
    {
        string UniqueId { get;}
        List<IDataElementReference> ParameterReferences { get; }
        IUserLevels UserLevels { get;  }
    }
}
