/*
 * Forwards diagnostics commands and queries from managed code to a callback object. Each
 * forwarding method does work only after a callback has been attached through
 * InitCallbackInterface. With no callback attached, each operation returns false or does nothing,
 * so the result alone can't tell a missing callback from a rejected request. Query methods take
 * the system configuration, test set and active failure set proxies by ref and let the callback
 * fill or replace them. The two events are raised only through the public On... methods, and none
 * of the forwarding methods call those.
 */
using System;
using CommonNetLib.ManagedProxy.DiagnosticsManager.Interfaces;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.DiagnosticsManager.SystemConfiguration;
using CommonNetLib.ManagedProxy.DiagnosticsManager.Set;
using CommonNetLib.ManagedProxy.DiagnosticsManager.Failure;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager
{
    public class DiagnosticsManagerProxy : IInteropCallbackInit
    {
        #region Attributes

        /// <summary>
        /// Set by InitCallbackInterface and cleared by ResetCallbackInterface; every other member
        /// reads it and treats null as not connected.
        /// </summary>
        private IDiagnosticsManagerProxyCallback _proxyCallback = null;

        #endregion Attributes

        #region Methods

        #region Public

        #region Interface Methods (IInteropCallbackInit)

        /// <summary>
        /// Accepts the callback only if it implements IDiagnosticsManagerProxyCallback. Any other
        /// object, or null, returns false and leaves the previously attached callback in place, so
        /// passing the wrong type doesn't detach a working one.
        /// </summary>
        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool bRetValue = false;

            IDiagnosticsManagerProxyCallback proxyCallback = callback as IDiagnosticsManagerProxyCallback;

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
            // Yields null when no callback is attached, since the field itself is null then.
            return _proxyCallback as IInteropCallback;
        }

        #endregion Interface Methods (IInteropCallbackInit)

        #region Events

        /// <summary>
        /// Neither event is raised by this class on its own; they fire only when
        /// OnDiagnosticsManagerSetStateChange or OnDiagnosticsManagerTestStateChange is called.
        /// </summary>
        public event EventHandler SetStateChange;
        public event EventHandler TestStateChange;

        #endregion Events

        public bool InitTestSet()
        {
            bool bRetValue = false;

            if (_proxyCallback != null)
            {
                bRetValue = _proxyCallback.InitTestSet();
            }

            return bRetValue;
        }

        public bool StartTestSet()
        {
            bool bRetValue = false;

            if (_proxyCallback != null)
            {
                // No outcome is taken from the callback here, so true only means a callback was
                // present; StopTestSet reports its result the same way.
                _proxyCallback.StartTestSet();

                bRetValue = true;
            }

            return bRetValue;
        }

        public bool StopTestSet()
        {
            bool bRetValue = false;

            if (_proxyCallback != null)
            {
                _proxyCallback.StopTestSet();

                bRetValue = true;
            }

            return bRetValue;
        }

        /// <summary>
        /// testUnit and test reach the callback unchanged, with no range check at this level;
        /// DisableTest passes its arguments the same way.
        /// </summary>
        public bool EnableTest(uint testUnit, int test)
        {
            bool bRetValue = false;

            if (_proxyCallback != null)
            {
                bRetValue = _proxyCallback.EnableTest(testUnit, test);
            }

            return bRetValue;
        }

        public bool DisableTest(uint testUnit, int test)
        {
            bool bRetValue = false;

            if (_proxyCallback != null)
            {
                bRetValue = _proxyCallback.DisableTest(testUnit, test);
            }

            return bRetValue;
        }

        public bool SelectFailureReaction(uint failureIndex)
        {
            bool bRetValue = false;

            if (_proxyCallback != null)
            {
                bRetValue = _proxyCallback.SelectFailureReaction(failureIndex);
            }

            return bRetValue;
        }

        /// <summary>
        /// With no callback, the caller's reference is left untouched and false is returned, so
        /// callers should check the result before reading the object. GetTestSet and
        /// GetActiveFailureSet behave the same way.
        /// </summary>
        public bool GetSystemConfiguration(ref DiagnosticsSystemConfigurationProxy systemConfiguration)
        {
            bool bRetValue = false;

            if (_proxyCallback != null)
            {
                bRetValue = _proxyCallback.GetSystemConfiguration(ref systemConfiguration);
            }

            return bRetValue;
        }

        public bool GetTestSet(ref DiagnosticsSetProxy testSet)
        {
            bool bRetValue = false;

            if (_proxyCallback != null)
            {
                bRetValue = _proxyCallback.GetTestSet(ref testSet);
            }

            return bRetValue;
        }

        public bool GetActiveFailureSet(ref DiagnosticsFailureSetProxy failureSet)
        {
            bool bRetValue = false;

            if (_proxyCallback != null)
            {
                bRetValue = _proxyCallback.GetActiveFailureSet(ref failureSet);
            }

            return bRetValue;
        }

        public bool IsDiagnosticsAvailable()
        {
            bool bRetValue = false;

            if (_proxyCallback != null)
            {
                bRetValue = _proxyCallback.IsDiagnosticsAvailable();
            }

            return bRetValue;
        }

        #endregion Public

        #region Protected

        /// <summary>
        /// Passes this proxy as sender and a fresh empty EventArgs. Handlers run synchronously on
        /// the calling thread, so a slow handler delays whoever called this method.
        /// </summary>
        public virtual void OnDiagnosticsManagerSetStateChange()
        {
            // Make a temporary copy of the event to avoid possibility of
            // a race condition if the last subscriber unsubscribes
            // immediately after the null check and before the event is raised.
            EventHandler handler = SetStateChange;

            // Event will be null if there are no subscribers
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        public virtual void OnDiagnosticsManagerTestStateChange()
        {
            // Make a temporary copy of the event to avoid possibility of
            // a race condition if the last subscriber unsubscribes
            // immediately after the null check and before the event is raised.
            EventHandler handler = TestStateChange;

            // Event will be null if there are no subscribers
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        #endregion Protected

        #endregion Methods
    }
}
