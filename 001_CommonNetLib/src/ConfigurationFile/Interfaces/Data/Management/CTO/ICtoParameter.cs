/*
 * One CTO parameter: an Enum text with its EnumValue number, plus references to a parameter and a
 * structure variable.
 */
using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CTO
{
    public interface ICtoParameter
    {
        String Enum { get; }
        int EnumValue { get; }
        IDataElementReference ParameterReference { get; }
        IDataElementReference StructureVariableReference { get; }
    }
}
