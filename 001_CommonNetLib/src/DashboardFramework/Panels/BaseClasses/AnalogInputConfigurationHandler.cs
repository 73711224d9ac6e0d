/*
 * Tracks the analog input configuration parameters of an axis's drive and reports which input, if
 * any, is set to the velocity or current set-value functionality. InitAnalogInputConfiguration
 * first reads a count parameter through the connection manager. It then connects sub indices 1
 * through that count at the drive's analog input configuration index, subscribes each connection
 * to Changed and starts Middle-priority auto update on it. The connections are kept in a
 * dictionary keyed by sub index; the query methods walk it, read each value and convert it with
 * AnalogInputEnumerationConverter before comparing. ReleaseAnalogInputConfigurationConnection
 * removes the subscriptions and disconnects everything, and Changed forwards value changes from
 * any connected configuration.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses;

namespace CommonNetLib.DashboardFramework.Panels.BaseClasses
{
    public class AnalogInputConfigurationHandler
    {
        #region Private Declarations

        private readonly AxisProxy _axisProxy;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;
        
        //Connection to the parameter holding the number of analog input configurations.
        private ViewConnectedParameterProxy _configurationOfAnalogInputsConnection;

        //Connections to the analog input configurations by sub index.
        private Dictionary<byte, ViewConnectedParameterProxy> _analogInputConfigurationConnections;

        #endregion

        #region Constructor
        
        /// <summary>
        /// Both arguments may be null. With no axis proxy, AxisInfo yields null and
        /// InitAnalogInputConfiguration does nothing. With no connection manager, every parameter
        /// search fails and Release does nothing.
        /// </summary>
        public AnalogInputConfigurationHandler(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager)
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;
        }
        
        #endregion

        #region Delegates and Events
        /// <summary>
        /// Forwards the sender and arguments of whichever connected configuration parameter
        /// reported a change, so subscribers receive that parameter's proxy as sender.
        /// </summary>
        public event EventHandler<GenericEventArgs<IParameterModel>> Changed;
        #endregion

        #region Properties
        
        private IAxisInfo AxisInfo
        {
            get { return _axisProxy?.AxisInfo; }
        }
        #endregion

        #region Eventhandler
        
        private void OnAnalogInputConfigurationChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            Changed?.Invoke(sender, e);
        }
        #endregion

        #region Verify Analog Input Configuration

        /// <summary>
        /// Reads number of configured analog inputs and connects analog input configuration parameters.
        /// Additionally starts auto update of all connected configurations.
        /// </summary>
        public void InitAnalogInputConfiguration()
        {
            ulong numberOfAnalogInputs;
            DcsDeviceDrive drive;

            // Without axis info nothing is read or connected, and the dictionary is left exactly
            // as an earlier call left it; it may still be null.
            if (AxisInfo != null)
            {
                drive = AxisInfo.DcsDeviceDrive;

                // The count has to be read before connecting, because it bounds the sub indices
                // tried next. It stays 0 when the count parameter cannot be connected, and then no
                // configuration is connected.
                FindNumberOfAnalogInputConfigurations(drive, out numberOfAnalogInputs);
                InitAnalogInputConfigurationConnections(drive, numberOfAnalogInputs);
            }
        }

        private void FindNumberOfAnalogInputConfigurations(DcsDeviceDrive drive, out ulong numberOfAnalogInputs)
        {
            numberOfAnalogInputs = 0;

            // The count lives at drive.AnalogInputConfiguration's own index and sub index, while
            // the individual configurations share that index and use sub indices from 1 upward.
            // The connection is stored in a field so Release can disconnect it later.
            if (SearchParameter(drive.AnalogInputConfiguration.Index, drive.AnalogInputConfiguration.SubIndex, out _configurationOfAnalogInputsConnection) && _configurationOfAnalogInputsConnection != null)
            {
                ReadNumberOfAnalogInputConfigurations(ref numberOfAnalogInputs);
            }
        }

        private void ReadNumberOfAnalogInputConfigurations(ref ulong numberOfAnalogInputs)
        {
            var message = string.Empty;

            // GetValue's success flag and message are not inspected; the count is whatever
            // GetValue leaves in the ref variable, starting from 0.
            _configurationOfAnalogInputsConnection.GetValue(ref numberOfAnalogInputs, ref message);
        }
        
        //Creates collection of sub index/connection pairs for all configured analog inputs
        private void InitAnalogInputConfigurationConnections(DcsDeviceDrive drive, ulong numberOfAnalogInputs)
        {
            // The dictionary is emptied before anything is added, even when the count is 0, so a
            // count of 0 leaves no entries from an earlier call.
            CreateEmptyCollection();

            if (numberOfAnalogInputs > 0)
            {
                AddAllExistingAnalogInputConfigurationsToCollection(drive, numberOfAnalogInputs);
            }
        }

        private void CreateEmptyCollection()
        {
            if (_analogInputConfigurationConnections == null)
            {
                _analogInputConfigurationConnections = new Dictionary<byte, ViewConnectedParameterProxy>();
            }
            else
            {
                _analogInputConfigurationConnections.Clear();
            }
        }

        private void AddAllExistingAnalogInputConfigurationsToCollection(DcsDeviceDrive drive, ulong numberOfAnalogInputs)
        {
            // Sub indices run from 1 to the count inclusive. For a count of 3 this tries sub
            // indices 1, 2 and 3; sub index 0 is never tried as a configuration.
            for (byte numberinSubIndex = 1; numberinSubIndex <= numberOfAnalogInputs; numberinSubIndex++)
            {
                AddExistingObjectToAnalogInputConfigurationCollection(drive, numberinSubIndex);
            }
        }

        private void AddExistingObjectToAnalogInputConfigurationCollection(DcsDeviceDrive drive, byte subIndex)
        {
            ViewConnectedParameterProxy analogInputConfigurationConnection;

            // A sub index that cannot be connected is skipped, so the dictionary may end up with
            // fewer entries than the count.
            if (SearchParameter(drive.AnalogInputConfiguration.Index, subIndex, out analogInputConfigurationConnection) && analogInputConfigurationConnection != null)
            {
                AddAnalogInputConfigurationToCollection(analogInputConfigurationConnection, subIndex);
            }
        }

        private void AddAnalogInputConfigurationToCollection(ViewConnectedParameterProxy analogInputConfigurationConnection, byte subIndex)
        {
            // Every stored entry is subscribed and auto-updating. Release depends on this when it
            // stops, unsubscribes and disconnects each one.
            analogInputConfigurationConnection.Changed += OnAnalogInputConfigurationChanged;
            analogInputConfigurationConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);

            // Add throws on a duplicate key. Duplicates cannot arise here because the collection
            // was cleared first and each sub index is visited once.
            _analogInputConfigurationConnections.Add(subIndex, analogInputConfigurationConnection);
        }

        public void ReleaseAnalogInputConfigurationConnection()
        {
            // Without a connection manager nothing is stopped, unsubscribed or disconnected.
            // Otherwise each configuration is stopped, unsubscribed and disconnected before the
            // dictionary is cleared, and the count connection is disconnected last.
            if (_connectionManager != null)
            {
                if (_analogInputConfigurationConnections != null && _analogInputConfigurationConnections.Count > 0)
                {
                    foreach (KeyValuePair<byte, ViewConnectedParameterProxy> analogInputConfigurationConnection in _analogInputConfigurationConnections)
                    {
                        analogInputConfigurationConnection.Value.StopAutoUpdate();
                        analogInputConfigurationConnection.Value.Changed -= OnAnalogInputConfigurationChanged;
                        _connectionManager.DisconnectParameter(analogInputConfigurationConnection.Value);
                        
                    }

                    _analogInputConfigurationConnections.Clear();
                }

                if (_configurationOfAnalogInputsConnection != null)
                {
                    _connectionManager.DisconnectParameter(_configurationOfAnalogInputsConnection);
                }
            }
        }

        /// <summary>
        /// Returns true when the manager reports success, and also whenever it hands back a
        /// non-null proxy even though its own result was false. Without a manager the out value is
        /// null and the result is false. Callers still test the proxy for null, so a true result
        /// with a null proxy adds nothing.
        /// </summary>
        private bool SearchParameter(ushort index, byte subIndex, out ViewConnectedParameterProxy parameterEntry)
        {
            bool success = false;

            if (_connectionManager != null)
            {
                success = _connectionManager.ConnectParameter(index, subIndex, out parameterEntry);
            }
            else
            {
                parameterEntry = null;
            }

            if (parameterEntry != null)
            {
                success = true;
            }

            return success;
        }
        
        #endregion

        #region Verify Velocity and Torque Configuration

        /// <summary>
        /// Verifies whether any analog input is configured as 'AIN_SetValueVelocity'
        /// </summary>
        /// <param name="isControlledByAnalogInput">True if any input is configured as 'AIN_SetValueVelocity' and false if there is none</param>
        public bool IsVelocityControlledByAnalogInput(out bool isControlledByAnalogInput)
        {
            AnalogInputEnumerationConverter.EPredefinedFunctionality functionality = AnalogInputEnumerationConverter.EPredefinedFunctionality.SetValueVelocity;

            return IsFunctionalityConfigured(functionality, out isControlledByAnalogInput);
        }

        /// <summary>
        /// Verifies whether any analog input is configured as 'AIN_SetValueCurrent'
        /// </summary>
        /// <param name="isControlledByAnalogInput">True if any input is configured as 'AIN_SetValueCurrent' and false if there is none</param>
        public bool IsTorqueControlledByAnalogInput(out bool isControlledByAnalogInput)
        {
            AnalogInputEnumerationConverter.EPredefinedFunctionality functionality = AnalogInputEnumerationConverter.EPredefinedFunctionality.SetValueCurrent;

           return IsFunctionalityConfigured(functionality, out isControlledByAnalogInput);
        }

        /// <summary>
        /// Gets the analog input configured as 'AIN_SetValueVelocity' and writes it to parameter 'viewConnectedParameterProxy'
        /// </summary>
        /// <param name="viewConnectedParameterProxy">The analog input configured as 'AIN_SetValueVelocity'; left unchanged if there is none</param>
        public void GetConfiguredVelocityByAnalogInput(ref ViewConnectedParameterProxy viewConnectedParameterProxy)
        {
            // Entries are visited in dictionary enumeration order. The first input whose read
            // succeeds and whose converted value is SetValueVelocity wins. The flag is only set on
            // a match and the loop breaks right then, so it never carries over to another input.
            // With a null dictionary or no match, the ref argument keeps the caller's value.
            bool isControlledByFunctionality = false;
            AnalogInputEnumerationConverter.EPredefinedFunctionality functionality = AnalogInputEnumerationConverter.EPredefinedFunctionality.SetValueVelocity;

            if (_analogInputConfigurationConnections != null)
            {
                foreach (ViewConnectedParameterProxy analogInputConfigurationConnection in _analogInputConfigurationConnections.Values)
                {
                    if (IsFunctionalityConfiguredOnAnalogInput(analogInputConfigurationConnection, functionality, ref isControlledByFunctionality))
                    {
                        if(isControlledByFunctionality)
                        {
                            viewConnectedParameterProxy = analogInputConfigurationConnection;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the analog input configured as 'AIN_SetValueCurrent' and writes it to parameter 'viewConnectedParameterProxy'
        /// </summary>
        /// <param name="viewConnectedParameterProxy">The analog input configured as 'AIN_SetValueCurrent'; left unchanged if there is none</param>
        public void GetConfiguredTorqueByAnalogInput(ref ViewConnectedParameterProxy viewConnectedParameterProxy)
        {
            // Uses the same search as GetConfiguredVelocityByAnalogInput, here matching
            // SetValueCurrent.
            bool isControlledByFunctionality = false;
            AnalogInputEnumerationConverter.EPredefinedFunctionality functionality = AnalogInputEnumerationConverter.EPredefinedFunctionality.SetValueCurrent;

            if (_analogInputConfigurationConnections != null)
            {
                foreach (ViewConnectedParameterProxy analogInputConfigurationConnection in _analogInputConfigurationConnections.Values)
                {
                    if (IsFunctionalityConfiguredOnAnalogInput(analogInputConfigurationConnection, functionality, ref isControlledByFunctionality) && isControlledByFunctionality)
                    {
                        viewConnectedParameterProxy = analogInputConfigurationConnection;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the read result of the last input examined, not of all of them. Example: input 1
        /// fails to read and input 2 matches, giving true with the flag set. Input 1 matches and
        /// input 2 would fail, giving true because the loop stops at 1. Neither matches and input 2
        /// fails, giving false. A null or empty dictionary gives true with the flag false.
        /// </summary>
        private bool IsFunctionalityConfigured(AnalogInputEnumerationConverter.EPredefinedFunctionality functionalityToDetect, out bool isControlledByAnalogInput)
        {
            bool success = true;

            isControlledByAnalogInput = false;
            if (_analogInputConfigurationConnections != null)
            {
                foreach (ViewConnectedParameterProxy analogInputConfiguration in _analogInputConfigurationConnections.Values)
                {
                    success = IsFunctionalityConfiguredOnAnalogInput(analogInputConfiguration, functionalityToDetect, ref isControlledByAnalogInput);
                    if(isControlledByAnalogInput)
                    {
                        break;
                    }
                }
            }

            return success;
        }
        

        private bool IsFunctionalityConfiguredOnAnalogInput(ViewConnectedParameterProxy analogInputConfigurationConnection, AnalogInputEnumerationConverter.EPredefinedFunctionality functionalityToDetect, ref bool isControlledByAnalogInput)
        {
            bool success = true;
            long analogInputConfiguration = 0;
            string message = string.Empty;


            // Because the flag starts as true, &= simply records the GetValue result, and the body
            // runs only when the read succeeded. A failed read leaves isControlledByAnalogInput
            // untouched, and a value that does not match never resets it to false.
            if (success &= analogInputConfigurationConnection.GetValue(ref analogInputConfiguration, ref message))
            {
                AnalogInputEnumerationConverter.EPredefinedFunctionality functionalityOfAnalogInput;

                // The raw long read from the parameter is mapped to the generic functionality
                // enumeration before the comparison; the converter's own result is not checked.
                AnalogInputEnumerationConverter.ConvertToGenericFunctionalityEnumeration(analogInputConfiguration, out functionalityOfAnalogInput);

                if(functionalityOfAnalogInput == functionalityToDetect)
                {
                    isControlledByAnalogInput = true;
                }
            }
            return success;
        }
        
        #endregion
    }
}
