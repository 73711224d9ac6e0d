/*
 * Wraps one diagnostics test node, reading its name, state and child tests from an attached
 * IDiagnosticsTestProxyCallback on each access. Tests returns more DiagnosticsTestProxy objects,
 * so the same type serves for the units listed by DiagnosticsSetProxy and for the tests under each
 * unit. Callers can walk the tree by reading Tests repeatedly.
 * ConvertToDiagnosticsManagerTestState maps the callback's int state code to the nested enum, and
 * an unconnected node reads as an empty name, NotInitialized and no children.
 */
using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.DiagnosticsManager.Test.Interfaces;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.Test
{
    public class DiagnosticsTestProxy : IInteropCallbackInit
    {
        #region Enums

        /// <summary>
        /// Values 0 to 5 are the codes GetState is matched against. The set-level enum gives the
        /// same numbers other meanings; for example, 3 is Passed here but Interrupted for a set.
        /// </summary>
        public enum DiagnosticsManagerTestState
        {
            NotInitialized = 0,
            Initialized,
            Executing,
            Passed,
            Failed,
            Disabled
        }

        #endregion Enums

        #region Attributes

        private IDiagnosticsTestProxyCallback _proxyCallback = null;

        #endregion Attributes

        #region Methods

        #region Public

        #region Interface Methods (IInteropCallbackInit)

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool bRetValue = false;

            IDiagnosticsTestProxyCallback proxyCallback = callback as IDiagnosticsTestProxyCallback;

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
        /// Returns NotInitialized both when no callback is attached and when the code isn't
        /// recognized.
        /// </summary>
        public DiagnosticsTestProxy.DiagnosticsManagerTestState State
        {
            get
            {
                DiagnosticsTestProxy.DiagnosticsManagerTestState eRetValue = DiagnosticsTestProxy.DiagnosticsManagerTestState.NotInitialized;

                if (_proxyCallback != null)
                {
                    eRetValue = ConvertToDiagnosticsManagerTestState(_proxyCallback.GetState());
                }

                return eRetValue;
            }
        }

        /// <summary>
        /// Makes a new list on each read, and the bool from GetTests isn't checked. An empty list
        /// can therefore mean a leaf node, no callback, or a call that added nothing.
        /// </summary>
        public List<DiagnosticsTestProxy> Tests
        {
            get
            {
                List<DiagnosticsTestProxy> retValue = new List<DiagnosticsTestProxy>();

                if (_proxyCallback != null)
                {
                    _proxyCallback.GetTests(retValue);
                }

                return retValue;
            }
        }

        #endregion Public

        #region Private

        /// <summary>
        /// Codes 1 through 5 map to the enum member with the same value, while 0, negatives and
        /// anything above 5 give NotInitialized. So 4 yields Failed, and 6, which is NotExecutable
        /// for a set, yields NotInitialized here.
        /// </summary>
        private static DiagnosticsManagerTestState ConvertToDiagnosticsManagerTestState(int value)
        {
            DiagnosticsManagerTestState eRetValue = DiagnosticsManagerTestState.NotInitialized;

            switch (value)
            {
                case (int)DiagnosticsManagerTestState.Initialized:
                case (int)DiagnosticsManagerTestState.Executing:
                case (int)DiagnosticsManagerTestState.Passed:
                case (int)DiagnosticsManagerTestState.Failed:
                case (int)DiagnosticsManagerTestState.Disabled:
                    eRetValue = (DiagnosticsManagerTestState)value;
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
