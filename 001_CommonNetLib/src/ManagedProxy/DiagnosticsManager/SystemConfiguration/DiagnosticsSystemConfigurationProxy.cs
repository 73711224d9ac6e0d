/*
 * Gives access to the system configuration through an attached
 * IDiagnosticsSystemConfigurationProxyCallback: one motor unit and a list of sensor units, each
 * wrapped as a DiagnosticsSystemUnitProxy. Each property creates new objects and lets the callback
 * fill them, so nothing is cached between reads.
 */
using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.DiagnosticsManager.SystemConfiguration.Interfaces;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.SystemConfiguration
{
    public class DiagnosticsSystemConfigurationProxy : IInteropCallbackInit
    {
        #region Attributes

        private IDiagnosticsSystemConfigurationProxyCallback _proxyCallback = null;

        #endregion Attributes

        #region Methods

        #region Public

        #region Interface Methods (IInteropCallbackInit)

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool bRetValue = false;

            IDiagnosticsSystemConfigurationProxyCallback proxyCallback = callback as IDiagnosticsSystemConfigurationProxyCallback;

            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;

                bRetValue = true;
            }

            return bRetValue;
        }

        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback;
        }

        #endregion Interface Methods (IInteropCallbackInit)

        /// <summary>
        /// A fresh unconnected unit is passed by ref, so the callback may attach a callback to it
        /// or replace the reference. If there is no callback, or the callback leaves the unit
        /// unconnected, its Name and Qualifier read as empty strings.
        /// </summary>
        public DiagnosticsSystemUnitProxy MotorUnit
        {
            get
            {
                DiagnosticsSystemUnitProxy retValue = new DiagnosticsSystemUnitProxy();

                if (_proxyCallback != null)
                {
                    _proxyCallback.GetMotorUnit(ref retValue);
                }

                return retValue;
            }
        }

        public List<DiagnosticsSystemUnitProxy> SensorUnits
        {
            get
            {
                List<DiagnosticsSystemUnitProxy> retValue = new List<DiagnosticsSystemUnitProxy>();

                if (_proxyCallback != null)
                {
                    // The bool from GetSensorUnits isn't checked; with no callback the list comes
                    // back empty.
                    _proxyCallback.GetSensorUnits(retValue);
                }

                return retValue;
            }
        }

        #endregion Public

        #endregion Methods
    }
}
