/*
 * Recording control for the data recorder manager: start, stop, forced trigger, inhibit time,
 * control and manager states, and sample collection. It also covers recorder configurations
 * addressed by unique id, CSV export and import, and a sample-and-hold state. Every member returns
 * a Boolean, and the real results come back through out or ref parameters or through caller-owned
 * lists.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.DataRecorderManager;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration;
using CommonNetLib.ManagedProxy.DataRecorderManager.Recorder.ChannelSamples;

namespace CommonNetLib.ManagedProxy.DataRecorderManager.Interfaces
{
    public interface IDataRecorderManagerProxyCallback
    {
        /// <summary>
        /// The parameter list is passed by ref, so the implementation may replace the caller's list
        /// instance.
        /// </summary>
        bool GetConfigurationParameters(ref List<ParameterEntryProxy> parameterEntryProxies);

        /// <summary>
        /// The mode crosses as a plain Int32, so an enum value must be cast before it is passed.
        /// </summary>
        bool Start(Int32 mode);
        bool Stop();

        bool ForceTrigger();

        /// <summary>
        /// GetInhibitTime, GetControlState and GetManagerState use out parameters, so the
        /// implementation must assign them before returning, even when it returns false.
        /// </summary>
        bool GetInhibitTime(out UInt32 inhibitTime);
        bool SetInhibitTime(UInt32 inhibitTime);

        bool GetControlState(out Int32 state);
        bool GetManagerState(out Int32 status);
        bool GetSamples(List<DataRecorderChannelSamplesProxy> samples);

        /// <summary>
        /// Create, get and load hand the configuration back through ref. Save, insert, delete and
        /// update take an existing proxy, and insert also takes an Int32 position.
        /// </summary>
        bool CreateRecorderConfiguration(String uniqueId, ref DataRecorderConfigurationProxy configuration);

        bool GetRecorderConfigurations(List<DataRecorderConfigurationProxy> configurations);
        bool GetRecorderConfiguration(String uniqueId, ref DataRecorderConfigurationProxy configuration);
        bool SaveRecorderConfiguration(DataRecorderConfigurationProxy configuration);
        bool LoadRecorderConfiguration(String uniqueId, ref DataRecorderConfigurationProxy configuration);
        bool InsertRecorderConfiguration(Int32 index, DataRecorderConfigurationProxy configuration);
        bool DeleteRecorderConfiguration(DataRecorderConfigurationProxy configuration);
        bool UpdateCustomRecorderConfiguration(DataRecorderConfigurationProxy configuration);

        /// <summary>
        /// The comparison and change results travel in a ref Boolean that is separate from the
        /// method's own Boolean return.
        /// </summary>
        bool CompareRecorderConfigurations(DataRecorderConfigurationProxy configuration1, DataRecorderConfigurationProxy configuration2, ref Boolean equal);
        bool IsRecorderConfigurationChanged(String uniqueId, DataRecorderConfigurationProxy configuration, ref Boolean changed);

        /// <summary>
        /// CSV export and import also report an Int32 error value through out, which the
        /// implementation must assign before returning.
        /// </summary>
        bool ExportRecorderDataToCsvFile(String fileName, DataRecorderConfigurationProxy configuration, out Int32 errorInfo);
        bool ImportRecorderDataFromCsvFile(String fileName, out Int32 errorInfo);

        bool GetSampleAndHoldState(ref Boolean sampleAndHold);
        bool SetSampleAndHoldState(Boolean sampleAndHold);
        bool ReleaseSamples();
    }
}
