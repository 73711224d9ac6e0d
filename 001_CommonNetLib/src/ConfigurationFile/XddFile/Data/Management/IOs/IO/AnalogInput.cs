/*
 * Holds one analog input from the configuration data as a plain value object. The constructor
 * takes every field at once and stores each argument unchanged, with no validation, defaults or
 * null checks. Callers read the values back through IAnalogInput, and nothing in the class
 * reassigns them after construction.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs.IO
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
    public class AnalogInput : IAnalogInput
    {
        /// <summary>
        /// Arguments are matched to properties by name, not by position. potentiometerReference is
        /// the fourth parameter but is assigned after FunctionalitySelection, so any change to the
        /// parameter order needs matching changes at every call site.
        /// </summary>
        public AnalogInput(string uniqueId, string id, List<ILabel> labels, IIdReference potentiometerReference, IFunctionalitySelection functionalitySelection, IFunctionalityStates functionalityStates, IState state)
        {
            this.UniqueId = uniqueId;
            this.Id = id;
            this.Labels = labels;
            this.FunctionalitySelection = functionalitySelection;
            this.PotentiometerReference = potentiometerReference;
            this.FunctionalityStates = functionalityStates;
            this.State = state;
        }

        #region IAnalogInput Members

        public string UniqueId { get; private set; }
        
        public string Id { get; private set; }

        /// <summary>
        /// The property holds the caller's list instance rather than a copy, so items added or
        /// removed through either reference show up in both.
        /// </summary>
        public List<ILabel> Labels { get; private set; }

        public IIdReference PotentiometerReference { get; private set; }

        public IFunctionalitySelection FunctionalitySelection { get; private set; }

        public IFunctionalityStates FunctionalityStates { get; private set; }

        public IState State { get; private set; }

        #endregion
    }
}
