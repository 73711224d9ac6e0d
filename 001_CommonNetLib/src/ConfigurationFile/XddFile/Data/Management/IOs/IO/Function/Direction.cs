/*
 * Groups four values that describe a direction setting: a parameter reference, a structure
 * variable reference, and separate input and output direction objects. All four are set once by
 * the constructor and are never reassigned afterwards.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs.IO.Function
{
    public class Direction : IDirection
    {
        /// <summary>
        /// Both direction arguments share the IInputOutputDirection type, so swapping them at a
        /// call site still compiles without error. Pass them in the declared order.
        /// </summary>
        public Direction(IDataElementReference parameterReference, IDataElementReference structureVariableReference, IInputOutputDirection inputDirection, IInputOutputDirection outputDirection)
        {
            this.ParameterReference = parameterReference;
            this.StructureVariableReference = structureVariableReference;
            this.InputDirection = inputDirection;
            this.OutputDirection = outputDirection;
        }

        #region IDirection Members

        public IDataElementReference ParameterReference { get; private set; }

        public IDataElementReference StructureVariableReference { get; private set; }

        public IInputOutputDirection InputDirection { get; private set; }

        public IInputOutputDirection OutputDirection { get; private set; }

        #endregion
    }
}
