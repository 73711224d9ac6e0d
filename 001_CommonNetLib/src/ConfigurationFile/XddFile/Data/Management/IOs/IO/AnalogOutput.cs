/*
 * Carries one analog output's configuration, which cannot be replaced from outside. Every value is
 * handed to the constructor and stored as given, with no checks, so null arguments become null
 * properties. Unlike AnalogInput, it keeps a BaseUniqueId alongside its own UniqueId and has no
 * potentiometer reference.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs.IO
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
    public class AnalogOutput : IAnalogOutput
    {
        /// <summary>
        /// Each line sets a distinct property, so the order of these assignments does not matter.
        /// </summary>
        public AnalogOutput(string uniqueId, string id, string baseUniqueId, List<ILabel> labels, IFunctionalitySelection functionalitySelection, IFunctionalityStates functionalityStates, IState state)
        {
            this.UniqueId = uniqueId;
            this.Id = id;
            this.BaseUniqueId = baseUniqueId;
            this.Labels = labels;
            this.FunctionalitySelection = functionalitySelection;
            this.FunctionalityStates = functionalityStates;
            this.State = state;
        }

        #region IAnalogOutput Members

        public string UniqueId { get; private set; }

        public string Id { get; private set; }

        public string BaseUniqueId { get; private set; }

        /// <summary>
        /// The list is shared with the caller, not copied. The private setter stops the list from
        /// being replaced but does not stop its contents from changing.
        /// </summary>
        public List<ILabel> Labels { get; private set; }

        public IFunctionalitySelection FunctionalitySelection { get; private set; }

        public IFunctionalityStates FunctionalityStates { get; private set; }

        public IState State { get; private set; }

        #endregion
    }
}
