/*
 * Immutable pairing of an enumeration name and its integer value with two data element references,
 * one to a parameter and one to a structure variable. Every value is stored exactly as passed,
 * nulls included.
 */
using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CTO;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.CTO
{
    public class CtoParameter : ICtoParameter
    {
        public CtoParameter(String enumeration, int enumValue, IDataElementReference parameterReference,
            IDataElementReference structureVariableReference)
        {
            Enum = enumeration;
            EnumValue = enumValue;
            ParameterReference = parameterReference;
            StructureVariableReference = structureVariableReference;
        }

        /// <summary>
        /// Inside this class the name Enum resolves to this property rather than to System.Enum,
        /// because member lookup finds the property first.
        /// </summary>
        public String Enum { get; }

        public int EnumValue { get; }

        public IDataElementReference ParameterReference { get; }

        public IDataElementReference StructureVariableReference { get; }
    }
}
