/*
 * Describes one unit of a physical quantity: its id, label, multiplier, offset, decimal places,
 * and whether it is supported or configured, all read from a callback on each access. Before a
 * callback is bound, the values fall back to neutral defaults, for instance a multiplier of 1.0
 * and an offset of 0.0. ActivateConfiguration forwards the request to the same callback.
 */
using System;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Units.Interfaces;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Units
{
    public class ParameterUnitProxy : IInteropCallbackInit
    {
        #region IInteropCallbackInit implementation

        /// <summary>
        /// Takes only an IParameterUnitProxyCallback; otherwise the current callback stays and
        /// false is returned.
        /// </summary>
        public virtual bool InitCallbackInterface(IInteropCallback callback)
        {
            bool result = false;

            var proxyCallback = callback as IParameterUnitProxyCallback;
            
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                result = true;
            }

            return result;
        }

        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as IInteropCallback;
        }
        #endregion

        #region IParameterUnitProxy implementation

        public string UniqueId
        {
            get
            {
                string result = string.Empty;

                if (null != _proxyCallback)
                {
                    result = _proxyCallback.GetUniqueId();
                }

                return result;
            }
        }

        public string Label
        {
            get
            {
                string result = string.Empty;

                if (null != _proxyCallback)
                {
                    result = _proxyCallback.GetLabel();
                }

                return result;
            }
        }

        public double Multiplier
        {
            get
            {
                double result = 1.0;

                if (null != _proxyCallback)
                {
                    result = _proxyCallback.GetMultiplier();
                }

                return result;
            }
        }

        public double Offset
        {
            get
            {
                double result = 0.0;

                if (null != _proxyCallback)
                {
                    result = _proxyCallback.GetOffset();
                }

                return result;
            }
        }

        /// <summary>
        /// Returns 0 before binding, which makes ResolutionLabel use the format F0.
        /// </summary>
        public UInt32 DecimalPlaces
        {
            get
            {
                UInt32 result = 0;

                if (null != _proxyCallback)
                {
                    result = _proxyCallback.GetDecimalPlaces();
                }

                return result;
            }
        }

        public string ResolutionLabel
        {
            get
            {
                // Builds a fixed-point format whose precision is DecimalPlaces, then prints
                // Multiplier and Label using the current culture's decimal separator. Example:
                // DecimalPlaces 2, Multiplier 0.001 and Label "kg" give "0.00 kg", since the value
                // is rounded to two places. An unbound unit gives "1 " with a trailing space. Each
                // of the three properties calls the callback separately.
                string label = string.Format("{0:F" + DecimalPlaces + "} {1}", Multiplier, Label);

                return label;
            }
        }

        /// <summary>
        /// Both this flag and IsConfigured are false until a callback is bound.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                bool result = false;

                if (null != _proxyCallback)
                {
                    result = _proxyCallback.IsSupported();
                }

                return result;
            }
        }

        public bool IsConfigured
        {
            get
            {
                bool result = false;

                if (null != _proxyCallback)
                {
                    result = _proxyCallback.IsConfigured();
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the callback's result, or false when no callback is bound; IsConfigured is not
        /// checked here.
        /// </summary>
        public bool ActivateConfiguration()
        {
            bool result = false;

            if (null != _proxyCallback)
            {
                result = _proxyCallback.ActivateConfiguration();
            }

            return result;
        }

        #endregion

        #region Private declarations

        private IParameterUnitProxyCallback _proxyCallback = null;
        #endregion
    }
}
