/*
 * Gathers one set of I/O entries into five typed lists: digital inputs, digital inputs/outputs,
 * digital outputs, analog inputs and analog outputs. The set also carries a UniqueId and a
 * BaseUniqueId. The constructor stores each list reference as given, and InputsOutputsList holds
 * several of these sets.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
    public class InputsOutputs : IInputsOutputs
    {
        /// <summary>
        /// The lists are neither copied nor checked. A null list stays null, so readers must handle
        /// that case, while an empty list simply has no entries of that kind.
        /// </summary>
        public InputsOutputs(string uniqueId, string baseUniqueId, List<IDigitalInput> digitalInputs, List<IDigitalInputOutput> digitalInputsOutputs, List<IDigitalOutput> digitalOutputs, List<IAnalogInput> analogInputs, List<IAnalogOutput> analogOutputs)
        {
            this.UniqueId = uniqueId;
            this.BaseUniqueId = baseUniqueId;
            this.DigitalInputs = digitalInputs;
            this.DigitalInputsOutputs = digitalInputsOutputs;
            this.DigitalOutputs = digitalOutputs;
            this.AnalogInputs = analogInputs;
            this.AnalogOutputs = analogOutputs;
        }

        #region IInputsOutputs Members

        public string UniqueId { get; private set; }
        public string BaseUniqueId { get; private set; }

        /// <summary>
        /// Each list property hands out the same instance given to the constructor, so callers can
        /// add or remove entries through it.
        /// </summary>
        public List<IDigitalInput> DigitalInputs { get; private set; }

        public List<IDigitalInputOutput> DigitalInputsOutputs { get; private set; }

        public List<IDigitalOutput> DigitalOutputs { get; private set; }

        public List<IAnalogInput> AnalogInputs { get; private set; }

        public List<IAnalogOutput> AnalogOutputs { get; private set; }

        #endregion
    }
}
