/*
 * Stores one digital input's configuration values, which are supplied together to the constructor
 * and exposed read-only through IDigitalInput. Its members match DigitalOutput exactly. Both take
 * a single IFunctionalityState and a polarity, where the analog types take an IFunctionalityStates
 * object and no polarity.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs.IO
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
    public class DigitalInput : IDigitalInput
    {
        /// <summary>
        /// No argument is validated, so a null passed here comes back as null from the matching
        /// property.
        /// </summary>
        public DigitalInput(string uniqueId, string id, List<ILabel> labels, IFunctionalitySelection functionalitySelection, IFunctionalityState functionalityState, IPolarity polarity, IState state)
        {
            this.UniqueId = uniqueId;
            this.Id = id;
            this.Labels = labels;
            this.FunctionalitySelection = functionalitySelection;
            this.FunctionalityState = functionalityState;
            this.Polarity = polarity;
            this.State = state;
        }

        #region IDigitalInput Members

        public string UniqueId { get; private set; }
        
        public string Id { get; private set; }

        /// <summary>
        /// This is the same list reference the caller supplied, so changes made by either side are
        /// visible to both.
        /// </summary>
        public List<ILabel> Labels { get; private set; }

        public IFunctionalitySelection FunctionalitySelection { get; private set; }

        public IFunctionalityState FunctionalityState { get; private set; }

        public IPolarity Polarity { get; private set; }

        public IState State { get; private set; }

        #endregion
    }
}
