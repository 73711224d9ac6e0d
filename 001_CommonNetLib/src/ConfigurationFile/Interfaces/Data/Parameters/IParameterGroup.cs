/*
 * Parameter group with a unique id, GroupAccessibility and Order enums, labels, descriptions,
 * referenced parameters and a list of IParameterRange constraints. Members are listed by
 * reference, so the group holds no parameter entries itself.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters
{
    public interface IParameterGroup
    {
        string UniqueId { get; }
        GroupAccessibility Accessibility { get; }
        Order Order { get; }
        List<ILabel> Labels { get; }
        List<ILabel> Descriptions { get; }
        List<IDataElementReference> ParameterReferences { get; }
        List<IParameterRange> Ranges { get; }
    }
}
