/*
 * Holds one digital output's configuration, filled once through the constructor and read through
 * IDigitalOutput. Its members match DigitalInput one for one, so code that builds or reads both
 * can treat them alike. They implement different interfaces, however, so they are not
 * interchangeable where a specific interface type is expected.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs.IO
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
    public class DigitalOutput : IDigitalOutput
    {
        /// <summary>
        /// Values, including nulls, are kept exactly as passed, with no fallback or validation.
        /// </summary>
        public DigitalOutput(string uniqueId, string id, List<ILabel> labels, IFunctionalitySelection functionalitySelection, IFunctionalityState functionalityState, IPolarity polarity, IState state)
        {
            this.UniqueId = uniqueId;
            this.Id = id;
            this.Labels = labels;
            this.FunctionalitySelection = functionalitySelection;
            this.FunctionalityState = functionalityState;
            this.Polarity = polarity;
            this.State = state;
        }

        #region IDigitalOutput Members

        public string UniqueId { get; private set; }

        public string Id { get; private set; }

        /// <summary>
        /// The property refers to the caller's list rather than a copy, so its contents can still
        /// change after construction.
        /// </summary>
        public List<ILabel> Labels { get; private set; }

        public IFunctionalitySelection FunctionalitySelection { get; private set; }

        public IFunctionalityState FunctionalityState { get; private set; }

        public IPolarity Polarity { get; private set; }

        public IState State { get; private set; }

        #endregion
    }
}
