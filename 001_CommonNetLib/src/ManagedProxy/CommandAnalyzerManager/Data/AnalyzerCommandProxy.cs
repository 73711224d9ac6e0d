/*
 * Wraps one analyzer command for managed code. Name and Layer are read through a callback that
 * InitCallbackInterface installs and ResetCallbackInterface drops, while the parameter list is
 * held only on the managed side. Before a matching callback is installed, or after a reset, Name
 * is empty and Layer is NoLayer.
 */
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data.Interfaces;

namespace CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data
{
    /// <summary>
    /// One analyzer command; Name and Layer come from the native callback, while Parameters is a
    /// plain managed list filled by the caller.
    /// </summary>
    public class AnalyzerCommandProxy : IInteropCallbackInit
    {
        #region internal data
        private IAnalyzerCommandProxyCallback _proxyCallback;
        /// <summary>
        /// Readonly and created once, so every caller works on the same list instance, and
        /// GetParameters sees whatever callers have added to it.
        /// </summary>
        private readonly List<AnalyzerParameterProxy> _parameters = new List<AnalyzerParameterProxy>();
        #endregion

        #region public interface

        public List<AnalyzerParameterProxy> Parameters
        {
            get { return _parameters; }
        }

        public string Name
        {
            get
            {
                // Starts as an empty string, so the getter still returns a string when no callback
                // is installed.
                var value = string.Empty;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetName(ref value);
                }
                return value;
            }
        }

        public AnalyzerLayer Layer
        {
            get
            {
                var layer = AnalyzerLayer.NoLayer;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetLayer(ref layer);
                }
                return layer;
            }
        }

        /// <summary>
        /// The parameters of the given direction, in list order.
        /// </summary>
        public IEnumerable<AnalyzerParameterProxy> GetParameters(AnalyzerParameterDirection direction)
        {
            // ToList takes a snapshot, so later changes to Parameters do not alter an earlier
            // result. A direction that no parameter has yields an empty list, not null.
            return _parameters.Where(parameter => parameter.Direction == direction).ToList();
        }

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            var result = false;
            // Null or a callback of another type returns false and keeps any callback installed
            // earlier.
            var proxyCallback = callback as IAnalyzerCommandProxyCallback;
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
    }
}
