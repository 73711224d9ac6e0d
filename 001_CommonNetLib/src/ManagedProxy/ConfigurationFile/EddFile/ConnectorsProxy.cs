/*
 * Holds the connectors read from a configuration file and looks up sensor connectors by their
 * index. Lookups scan ConnectorItems for connectors of type Sensor whose Index matches, then read
 * Id, IdLabel, IdFunctionality or the value of FunctionalitySelectionParameter. The overloads
 * taking sensorIndexes and bitOffset unpack a 4-bit index from a packed value before delegating,
 * and the UInt16 helpers read two such indexes, in bits 4-7 and bits 0-3. Parameter-dictionary
 * connection is forwarded to a callback that must first be registered through
 * InitCallbackInterface.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Hardware;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Interfaces;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile
{
    public class ConnectorsProxy : IInteropCallbackInit
    {
        /// <summary>
        /// Filled through AddConnector and emptied through RemoveAllConnectors; ConnectorItems
        /// exposes this live list, so a caller enumerating it sees later changes.
        /// </summary>
        private readonly List<ConnectorProxy> _connectorList = new List<ConnectorProxy>();

        /// <summary>
        /// Stays null until InitCallbackInterface accepts a callback; the forwarding methods check
        /// it and return false when it is null.
        /// </summary>
        private IConnectorsProxyCallback _proxyCallback;

        public IEnumerable<ConnectorProxy> ConnectorItems
        {
            get { return _connectorList; }
        }

        #region IInteropCallbackInit Members

        /// <summary>
        /// Accepts the callback only if it implements IConnectorsProxyCallback; otherwise returns
        /// false and keeps whatever callback was registered before.
        /// </summary>
        public bool InitCallbackInterface(IInteropCallback callback)
        {
            var rtn = false;
            var connectorsProxyCallback = callback as IConnectorsProxyCallback;
            if (connectorsProxyCallback != null)
            {
                _proxyCallback = connectorsProxyCallback;
                rtn = true;
            }

            return rtn;
        }

        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        /// <summary>
        /// Returns null before InitCallbackInterface succeeds and after ResetCallbackInterface.
        /// </summary>
        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as IInteropCallback;
        }

        #endregion

        /// <summary>
        /// Does not check for null or duplicate connectors; the item is appended and true returned.
        /// </summary>
        public bool AddConnector(ConnectorProxy connectorProxy)
        {
            var rtn = false;
            if (_connectorList != null)
            {
                _connectorList.Add(connectorProxy);
                rtn = true;
            }

            return rtn;
        }

        public bool RemoveAllConnectors()
        {
            var rtn = false;
            if (_connectorList != null)
            {
                _connectorList.Clear();
                rtn = true;
            }

            return rtn;
        }

        /// <summary>
        /// Returns false without a registered callback; otherwise returns whatever the callback
        /// reports.
        /// </summary>
        public bool ConnectParameterDictionary(ParameterDictionaryProxy parameterDictionaryProxy)
        {
            var rtn = false;

            if (_proxyCallback != null)
            {
                rtn = _proxyCallback.ConnectParameterDictionary(parameterDictionaryProxy);
            }

            return rtn;
        }

        /// <summary>
        /// Every sensor connector with a matching index is visited without breaking, so if several
        /// match, the last one read wins. With includeNone true, the connector's IdFunctionality is
        /// returned as is; with includeNone false, it is returned only when the selection parameter
        /// can be read and its value is non-zero. A zero value or a failed read gives an empty
        /// string, as does having no matching connector.
        /// </summary>
        public string GetSensorIdFunctionality(int sensorIndex, bool includeNone = true)
        {
            var idFunctionality = string.Empty;
            foreach (var connectorProxy in ConnectorItems)
            {
                if (connectorProxy.Type == Hardware.Definitions.ConnectorType.Sensor)
                    if (connectorProxy.Index == sensorIndex)
                    {
                        if (includeNone)
                        {
                            idFunctionality = connectorProxy.IdFunctionality;
                        }
                        else
                        {
                            var functionalitySelectionValue = 0L;
                            var functionalitySelectionText = string.Empty;
                            if (connectorProxy.FunctionalitySelectionParameter.GetValue(ref functionalitySelectionValue,
                                ref functionalitySelectionText))
                            {
                                // A selection value of 0 is the case IsSensorIdFunctionalityNone
                                // tests for, so it is reported as an empty string here.
                                idFunctionality = functionalitySelectionValue != 0 ? connectorProxy.IdFunctionality : string.Empty;
                            }
                        }
                    }
            }
            return idFunctionality;
        }

        private string GetSensorId(int sensorIndex)
        {
            var id = string.Empty;
            foreach (var connectorProxy in ConnectorItems)
            {
                if (connectorProxy.Type == Hardware.Definitions.ConnectorType.Sensor)
                    if (connectorProxy.Index == sensorIndex)
                    {
                        id = connectorProxy.Id;
                        break;
                    }
            }
            return id;
        }


        private string GetSensorIdLabel(int sensorIndex)
        {
            var idLabel = string.Empty;
            foreach (var connectorProxy in ConnectorItems)
            {
                if (connectorProxy.Type == Hardware.Definitions.ConnectorType.Sensor)
                    if (connectorProxy.Index == sensorIndex)
                    {
                        idLabel = connectorProxy.IdLabel;
                        break;
                    }
            }
            return idLabel;
        }

        public bool IsSensorIdFunctionalityNone(int sensorIndex)
        {
            return IsSensorIdFunctionality(sensorIndex, 0);
        }

        /// <summary>
        /// Stops at the first matching sensor connector whose selection parameter can be read. If
        /// that read fails, the search moves on to the next match. Returns false when no match can
        /// be read.
        /// </summary>
        public bool IsSensorIdFunctionality(int sensorIndex, int sensorFunctionality)
        {
            var rtn = false;
            foreach (var connectorProxy in ConnectorItems)
            {
                if (connectorProxy.Type == Hardware.Definitions.ConnectorType.Sensor)
                    if (connectorProxy.Index == sensorIndex)
                    {
                        var functionalitySelectionValue = 0L;
                        var functionalitySelectionText = string.Empty;
                        if (connectorProxy.FunctionalitySelectionParameter.GetValue(
                            ref functionalitySelectionValue,
                            ref functionalitySelectionText))
                        {
                            rtn = (functionalitySelectionValue == sensorFunctionality);
                            break;
                        }
                    }
            }
            return rtn;
        }

        /// <summary>
        /// Extracts one 4-bit sensor index from a packed value. For example, sensorIndexes 0x23
        /// with bitOffset 4 gives 2, and with bitOffset 0 gives 3.
        /// </summary>
        public string GetSensorIdFunctionality(int sensorIndexes, int bitOffset, bool includeNone)
        {
            var sensorIndex = (sensorIndexes >> bitOffset) & 0xF;
            return GetSensorIdFunctionality(sensorIndex, includeNone);
        }

        public string GetSensorId(int sensorIndexes, int bitOffset)
        {
            var sensorIndex = (sensorIndexes >> bitOffset) & 0xF;
            return GetSensorId(sensorIndex);
        }

        public string GetSensorIdLabel(int sensorIndexes, int bitOffset)
        {
            var sensorIndex = (sensorIndexes >> bitOffset) & 0xF;
            return GetSensorIdLabel(sensorIndex);
        }

        public bool IsSensorIdFunctionalityNone(int sensorIndexes, int bitOffset)
        {
            var sensorIndex = (sensorIndexes >> bitOffset) & 0xF;
            return IsSensorIdFunctionalityNone(sensorIndex);
        }

        /// <summary>
        /// Joins the functionality of the sensor in bits 4-7 and the sensor in bits 0-3. For 0x23
        /// with results "A" and "B" this gives "A &amp; B". With only one non-empty it gives that
        /// one alone, and with both empty it gives "None".
        /// </summary>
        public string GetSensorIdFunctionalities(UInt16 sensorIndexes, bool includeNone = true)
        {
            var idFunctionality = string.Empty;
            var measurementIdFunctionality = GetSensorIdFunctionality(sensorIndexes, 4, includeNone);
            if (!string.IsNullOrEmpty(measurementIdFunctionality))
            {
                idFunctionality += measurementIdFunctionality;
            }
            var temperatureIdFunctionality = GetSensorIdFunctionality(sensorIndexes, 0, includeNone);
            if (!string.IsNullOrEmpty(temperatureIdFunctionality))
            {
                if (!string.IsNullOrEmpty(idFunctionality))
                {
                    idFunctionality += " & ";
                }
                idFunctionality += temperatureIdFunctionality;
            }
            if (string.IsNullOrEmpty(idFunctionality))
            {
                idFunctionality = "None";
            }
            return idFunctionality;
        }

        /// <summary>
        /// Is true unless either sensor's selection value reads as 0. A sensor with no matching
        /// connector, or whose parameter cannot be read, does not make this false.
        /// </summary>
        public bool AreSensorIdFunctionalitiesValid(UInt16 sensorIndexes)
        {
            return !IsSensorIdFunctionalityNone(sensorIndexes, 4) && !IsSensorIdFunctionalityNone(sensorIndexes, 0);
        }

        /// <summary>
        /// Counts the non-zero nibbles among bits 0-7, so index 0 counts as no sensor and bits 8-15
        /// are ignored. For example, 0x30 gives 1 and 0x23 gives 2.
        /// </summary>
        public int GetNumberOfSensors(UInt16 sensorIndexes)
        {
            var nbOfSensors = 0;
            if (((sensorIndexes >> 4) & 0xF) > 0)
            {
                nbOfSensors++;
            }
            if (((sensorIndexes >> 0) & 0xF) > 0)
            {
                nbOfSensors++;
            }
            return nbOfSensors;
        }
    }
}
