/*
 * Full parameter entry built on IParameterEntryBase. It adds sub-index, data type, flags, default
 * values, actual value, units, allowed values, conditional support, user levels and display
 * settings. Typed access goes through generic get and set methods that report success as a bool.
 * Struct variants address one member through a variable unique id. Events let observers follow
 * value and range changes.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Parameter.Events;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters
{
    public interface IParameterEntry : IParameterEntryBase
    {
        /// <summary>
        /// Value and range changes have separate events, and each has a scalar form and a struct
        /// form.
        /// </summary>
        event EventHandler<ParameterValueChangedEventArgs> ValueChanged;
        event EventHandler<ParameterRangeChangedEventArgs> RangeChanged;
        event EventHandler<ParameterStructValueChangedEventArgs> StructValueChanged;
        event EventHandler<ParameterStructRangeChangedEventArgs> StructRangeChanged;
        bool DebugOnly { get; }
        byte SubIndex { get; }
        List<ILabel> Descriptions { get;  }
        IDataType DataType { get; }
        IDataElementReference DataTypeReference { get;  }
        IDataElementReference FlagsReference { get; }
        int ObjectFlags { get;  }
        List<IDefaultValue> DefaultValues { get;  }
        /// <summary>
        /// ActualValue is exposed as a string, while GetValue&lt;T&gt; gives typed access together
        /// with a unit string.
        /// </summary>
        string ActualValue { get; }
        List<IUnit> Units { get; }
        List<IDataElementReference> UnitReferences { get; }
        List<IDataElementReference> PhysicalQuantityReferences { get; }
        List<IAllowedValues> AllowedValues { get; }
        List<IDataElementReference> AllowedValueReferences { get; }
        IConditionalSupport ConditionalSupport { get;  }
        IDataElementReference ConditionalSupportReference { get;  }
        IUserLevels UserLevels { get; }
        DisplayFormat DisplayFormat { get;  }
        ISpinnerMode SpinnerMode { get; }
        /// <summary>
        /// Clone returns IParameterEntry, narrowing the type so that callers keep the full entry
        /// interface.
        /// </summary>
        IParameterEntry Clone();
        bool IsValueEqual(IParameterEntry parameter);
        bool IsValueEqual<T>(T value);
        /// <summary>
        /// Getters return data through out parameters plus a bool result, so callers should check
        /// the bool before using the outputs.
        /// </summary>
        bool GetValue<T>(out T value, out string unit);
        bool SetValue<T>(T value);
        /// <summary>
        /// Struct variants take a variableUniqueId to pick one member variable of a structured
        /// parameter.
        /// </summary>
        bool GetStructValue<T>(string variableUniqueId, out T value, out string unit);
        bool SetStructValue<T>(string variableUniqueId, T value);
        /// <summary>
        /// Range getters return minValue and maxValue plus minMessage and maxMessage, all of the
        /// same type T. The enum variants return the allowed values as a list instead.
        /// </summary>
        bool GetRange<T>(out T minValue, out T maxValue, out T minMessage, out T maxMessage);
        bool GetEnumRange<T>(out List<T> enumRange);
        bool GetStructRange<T>(string variableUniqueId, out T minValue, out T maxValue, out T minMessage, out T maxMessage);
        bool GetStructEnumRange<T>(string variableUniqueId, out List<T> enumRange);
        /// <summary>
        /// UniqueId and SubIndex are get-only here, so these Init methods are the way to set them,
        /// and to add a label suffix, after construction.
        /// </summary>
        void InitUniqueId(string uniqueId);
        void InitSubIndex(byte subIndex);
        void InitLabelSuffix(string suffix);
    }
}
