/*
 * Exposes one failure entry's texts and selection flag by reading them on demand from an attached
 * IDiagnosticsFailureProxyCallback. Nothing is cached: every property read calls the callback
 * again, so two reads can differ if the underlying data changes. Without a callback, each text
 * reads as an empty string and Selected as false, so an unconnected proxy looks like an unselected
 * entry with no text.
 */
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.DiagnosticsManager.Failure.Interfaces;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.Failure
{
    public class DiagnosticsFailureProxy : IInteropCallbackInit
    {
        #region Attributes

        private IDiagnosticsFailureProxyCallback _proxyCallback = null;

        #endregion Attributes

        #region Methods

        #region Public

        #region Interface Methods (IInteropCallbackInit)

        /// <summary>
        /// Only a callback implementing IDiagnosticsFailureProxyCallback is stored; any other
        /// object, or null, returns false and keeps the previous callback.
        /// </summary>
        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool bRetValue = false;

            IDiagnosticsFailureProxyCallback proxyCallback = callback as IDiagnosticsFailureProxyCallback;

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

        public string ReasonText
        {
            get
            {
                string sRetValue = string.Empty;

                if (_proxyCallback != null)
                {
                    // Whatever the callback returns is passed through unchanged, including null;
                    // only the missing-callback case becomes an empty string.
                    sRetValue = _proxyCallback.GetReasonText();
                }

                return sRetValue;
            }
        }

        public string ReactionCommonText
        {
            get
            {
                string sRetValue = string.Empty;

                if (_proxyCallback != null)
                {
                    sRetValue = _proxyCallback.GetReactionCommonText();
                }

                return sRetValue;
            }
        }

        public string ReactionText
        {
            get
            {
                string sRetValue = string.Empty;

                if (_proxyCallback != null)
                {
                    sRetValue = _proxyCallback.GetReactionText();
                }

                return sRetValue;
            }
        }

        public bool Selected
        {
            get
            {
                bool bRetValue = false;

                if (_proxyCallback != null)
                {
                    bRetValue = _proxyCallback.IsSelected();
                }

                return bRetValue;
            }
        }

        #endregion Public

        #endregion Methods
    }
}
