/*
 * Describes a parameter selection as an identifier, the data element references it covers and the
 * user levels tied to it, all fixed at construction.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;

using System.Collections.Generic;

using IIRParameterSelection = CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter.IParameterSelection;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Parameter
{
    public class ParameterSelection : IIRParameterSelection
    {
        /// <summary>
        /// The reference list is not copied, so its contents stay changeable even though
        /// ParameterReferences itself has no setter.
        /// </summary>
        public ParameterSelection(string uniqueId, List<IDataElementReference> parameterReferences, IUserLevels userLevels)
        {
            this.UniqueId = uniqueId;
            this.ParameterReferences = parameterReferences;
            this.UserLevels = userLevels;
        }

        public string UniqueId { get; }

        public List<IDataElementReference> ParameterReferences { get; }

        public IUserLevels UserLevels { get; }
    }
}
