/*
 * Supplies the failure entries as DiagnosticsFailureProxy objects by letting an attached
 * IDiagnosticsFailureSetProxyCallback fill a list that this class creates.
 */
using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.DiagnosticsManager.Failure.Interfaces;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.Failure
{
    public class DiagnosticsFailureSetProxy : IInteropCallbackInit
    {
        #region Attributes

        private IDiagnosticsFailureSetProxyCallback _proxyCallback = null;

        #endregion Attributes

        #region Methods

        #region Public

        #region Interface Methods (IInteropCallbackInit)

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool bRetValue = false;

            // Callbacks of any other type are rejected with false and don't replace one already
            // attached.
            IDiagnosticsFailureSetProxyCallback proxyCallback = callback as IDiagnosticsFailureSetProxyCallback;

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
        /// Builds a new list on every read, so callers get a list they can change without affecting
        /// later reads; with no callback it stays empty. The bool from GetFailures isn't checked,
        /// so the list holds whatever the callback added.
        /// </summary>
        public List<DiagnosticsFailureProxy> Failures
        {
            get
            {
                List<DiagnosticsFailureProxy> retValue = new List<DiagnosticsFailureProxy>();

                if (_proxyCallback != null)
                {
                    _proxyCallback.GetFailures(retValue);
                }

                return retValue;
            }
        }

        #endregion Public

        #endregion Methods
    }
}
