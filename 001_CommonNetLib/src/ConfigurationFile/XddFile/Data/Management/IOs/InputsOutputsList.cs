/*
 * Wraps a list of InputsOutputs sets so the whole collection can be passed around as one
 * IInputsOutputsList value.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
    public class InputsOutputsList : IInputsOutputsList
    {
        /// <summary>
        /// The given list itself is kept, so entries the caller adds later are seen here as well.
        /// </summary>
        public InputsOutputsList(List<IInputsOutputs> inputsOutputs)
        {
            this.InputsOutputs = inputsOutputs;
        }

        #region IInputsOutputsList Members

        public List<IInputsOutputs> InputsOutputs { get; private set; }

        #endregion
    }
}
