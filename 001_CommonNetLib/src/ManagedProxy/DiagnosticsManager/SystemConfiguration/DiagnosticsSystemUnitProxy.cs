/*
 * Wraps one system unit, reading its name and qualifier from an attached
 * IDiagnosticsSystemUnitProxyCallback on every property access.
 * DiagnosticsSystemConfigurationProxy creates instances unconnected. Both properties return empty
 * strings until InitCallbackInterface is given a matching callback.
 */
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.DiagnosticsManager.SystemConfiguration.Interfaces;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.SystemConfiguration
{
    public class DiagnosticsSystemUnitProxy : IInteropCallbackInit
    {
        #region Attributes

        /// <summary>
        /// Has no access modifier, so it is private by default; null means the unit is unconnected.
        /// </summary>
        IDiagnosticsSystemUnitProxyCallback _proxyCallback = null;

        #endregion Attributes

        #region Methods

        #region Public

        #region Interface Methods (IInteropCallbackInit)

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool bRetValue = false;

            // A non-matching or null callback yields false and keeps the current one; within this
            // class, only ResetCallbackInterface disconnects.
            IDiagnosticsSystemUnitProxyCallback proxyCallback = callback as IDiagnosticsSystemUnitProxyCallback;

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

        public string Name
        {
            get
            {
                string sRetValue = string.Empty;

                if (_proxyCallback != null)
                {
                    sRetValue = _proxyCallback.GetName();
                }

                return sRetValue;
            }
        }

        public string Qualifier
        {
            get
            {
                string sRetValue = string.Empty;

                if (_proxyCallback != null)
                {
                    sRetValue = _proxyCallback.GetQualifier();
                }

                return sRetValue;
            }
        }

        #endregion Public

        #endregion Methods
    }
}
