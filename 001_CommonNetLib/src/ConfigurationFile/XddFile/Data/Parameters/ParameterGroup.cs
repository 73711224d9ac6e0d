/*
 * Describes one parameter group: its id, accessibility, order, localized labels and descriptions,
 * the references to the parameters it contains, and a list of ranges. The group holds references
 * to its members rather than the entries themselves. Labels and descriptions share the ILabel
 * type, because LabelParser returns ILabel from both of its methods.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters
{

    public class ParameterGroup : IParameterGroup
    {
        #region Properties
        public string UniqueId { get; }
        public GroupAccessibility Accessibility { get; }
        public Order Order { get; }
        public List<ILabel> Labels { get; }
        public List<ILabel> Descriptions { get; }
        /// <summary>
        /// These are references (see ParameterReference, which is built from a referenced unique
        /// id), so reaching the actual entries takes a lookup in the parameter dictionary.
        /// </summary>
        public List<IDataElementReference> ParameterReferences { get; }
        public List<IParameterRange> Ranges { get;  }
        #endregion

        #region Life-cycle
        /// <summary>
        /// Every list is stored by reference without checks. The argument parameterRanges ends up
        /// in Ranges.
        /// </summary>
        public ParameterGroup(string uniqueId, GroupAccessibility accessibility, Order order,
            List<ILabel> labels, List<ILabel> descriptions, List<IDataElementReference> parameterReferences,
            List<IParameterRange> parameterRanges
            )
        {
            UniqueId = uniqueId;
            Accessibility = accessibility;
            Order = order;
            Labels = labels;
            Descriptions = descriptions;
            ParameterReferences = parameterReferences;
            Ranges = parameterRanges;
        }
        #endregion

    }

}
