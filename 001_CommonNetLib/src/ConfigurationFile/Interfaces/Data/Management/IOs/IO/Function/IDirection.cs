/*
 * Describes the direction setting of a digital input/output through a parameter reference and a
 * structure variable reference, with one IInputOutputDirection each for the input and output side.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function
{
    public interface IDirection
    {
        IDataElementReference ParameterReference { get;  }
        IDataElementReference StructureVariableReference { get;  }
        IInputOutputDirection InputDirection { get;  }
        IInputOutputDirection OutputDirection { get; }     
    }

    /// <summary>
    /// Each direction option pairs a raw Value string with an enumeration entry reference, labels
    /// and its own IFunctionalitySelection.
    /// </summary>
    public interface IInputOutputDirection
    {
        string Value { get;  }
        IDataElementReference EnumerationEntryReference { get;  }
        List<ILabel> Labels { get;  }
        IFunctionalitySelection FunctionalitySelection { get;  }
    }
}
