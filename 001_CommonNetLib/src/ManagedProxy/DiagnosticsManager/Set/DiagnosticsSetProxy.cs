/*
 * Presents a test set's name, state and units by reading them from an attached
 * IDiagnosticsSetProxyCallback each time a property is read. The callback reports the state as an
 * int, and ConvertToDiagnosticsManagerSetState maps it onto the nested enum, so unknown codes
 * never reach callers as undefined enum values. Units come back as DiagnosticsTestProxy objects in
 * a list this class creates and the callback fills. Without a callback, Name is empty, State is
 * NotInitialized and Units is empty.
 */
using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.DiagnosticsManager.Set.Interfaces;
using CommonNetLib.ManagedProxy.DiagnosticsManager.Test;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.Set
{
    public class DiagnosticsSetProxy : IInteropCallbackInit
    {
        #region Enums

        /// <summary>
        /// The numeric values 0 to 6 are what the callback's GetState codes are compared against,
        /// so reordering or inserting members changes how incoming codes are read.
        /// </summary>
        public enum DiagnosticsManagerSetState
        {
            NotInitialized = 0,
            Initialized,
            Executing,
            Interrupted,
            Failed,
            Finished,
            NotExecutable
        }

        #endregion Enums

        #region Attributes

        private IDiagnosticsSetProxyCallback _proxyCallback = null;

        #endregion Attributes

        #region Methods

        #region Public

        #region Interface Methods (IInteropCallbackInit)

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool bRetValue = false;

            IDiagnosticsSetProxyCallback proxyCallback = callback as IDiagnosticsSetProxyCallback;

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

        /// <summary>
        /// NotInitialized is the result for no callback, for unrecognized codes and for a reported
        /// 0 alike, so callers can't tell these cases apart.
        /// </summary>
        public DiagnosticsSetProxy.DiagnosticsManagerSetState State
        {
            get
            {
                DiagnosticsSetProxy.DiagnosticsManagerSetState eRetValue = DiagnosticsSetProxy.DiagnosticsManagerSetState.NotInitialized;

                if (_proxyCallback != null)
                {
                    eRetValue = ConvertToDiagnosticsManagerSetState(_proxyCallback.GetState());
                }

                return eRetValue;
            }
        }

        public List<DiagnosticsTestProxy> Units
        {
            get
            {
                List<DiagnosticsTestProxy> retValue = new List<DiagnosticsTestProxy>();

                if (_proxyCallback != null)
                {
                    // The bool result of GetUnits is ignored, and a new list is made on each read.
                    _proxyCallback.GetUnits(retValue);
                }

                return retValue;
            }
        }

        #endregion Public

        #region Private

        /// <summary>
        /// Codes 1 through 6 pass through as the enum member with the same value. Every other code,
        /// including 0, negatives and anything above 6, becomes NotInitialized; for example, 3
        /// yields Interrupted and 7 yields NotInitialized.
        /// </summary>
        private static DiagnosticsManagerSetState ConvertToDiagnosticsManagerSetState(int value)
        {
            DiagnosticsManagerSetState eRetValue = DiagnosticsManagerSetState.NotInitialized;

            switch (value)
            {
                case (int)DiagnosticsManagerSetState.Initialized:
                case (int)DiagnosticsManagerSetState.Executing:
                case (int)DiagnosticsManagerSetState.Interrupted:
                case (int)DiagnosticsManagerSetState.Failed:
                case (int)DiagnosticsManagerSetState.Finished:
                case (int)DiagnosticsManagerSetState.NotExecutable:
                    eRetValue = (DiagnosticsManagerSetState)value;
                    break;
                default:
                    break;
            }

            return eRetValue;
        }

        #endregion Private

        #endregion Methods
    }
}
