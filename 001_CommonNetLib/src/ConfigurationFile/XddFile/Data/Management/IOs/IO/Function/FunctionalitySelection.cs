/*
 * Pairs a parameter reference with a structure variable reference for a functionality selection.
 * Direction begins with the same two references. Both values come in through the constructor and
 * are stored unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs.IO.Function
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
    public class FunctionalitySelection : IFunctionalitySelection
    {
        /// <summary>
        /// Both arguments have the same type, so the compiler does not check their order, and a
        /// swap at a call site would go unnoticed.
        /// </summary>
        public FunctionalitySelection (IDataElementReference parameterReference, IDataElementReference structureVariableReference)
        {
            this.ParameterReference = parameterReference;
            this.StructureVariableReference = structureVariableReference;
        }

        #region IFunctionalitySelection Members

        public IDataElementReference ParameterReference { get; private set; }

        public IDataElementReference StructureVariableReference { get; private set; }

        #endregion
    }
}
