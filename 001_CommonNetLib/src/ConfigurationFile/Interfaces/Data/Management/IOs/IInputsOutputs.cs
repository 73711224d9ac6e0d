/*
 * Collects one set of I/O channels under a UniqueId and a BaseUniqueId, split into five typed
 * lists: digital inputs, digital inputs/outputs, digital outputs, analog inputs and analog
 * outputs. IInputsOutputsList wraps several such sets.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs
{
    public interface IInputsOutputs
    {
        string UniqueId { get; }
        string BaseUniqueId { get; }
        List<IDigitalInput> DigitalInputs { get; }
        List<IDigitalInputOutput> DigitalInputsOutputs { get; }
        List<IDigitalOutput> DigitalOutputs { get; }
        List<IAnalogInput> AnalogInputs { get; }
        List<IAnalogOutput> AnalogOutputs { get; }
    }

    public interface IInputsOutputsList
    {
        List<IInputsOutputs> InputsOutputs { get; }
    }
}
