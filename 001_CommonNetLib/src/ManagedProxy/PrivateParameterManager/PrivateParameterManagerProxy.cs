/*
 * Forwards private parameter queries and writes to a callback object set through
 * InitCallbackInterface, and raises three events when its On methods are called. Without a
 * callback, the queries return false or zero and leave ref arguments as the caller passed them.
 * Info and range lookups take an integer index, whereas get and set take the unique id, which
 * GetPrivateParameterInfo hands back through its ref argument.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ManagedProxy.PrivateParameterManager.Events;
using CommonNetLib.ManagedProxy.PrivateParameterManager.Interfaces;
using CommonNetLib.ManagedProxy.PrivateParameterManager.Definitions;

namespace CommonNetLib.ManagedProxy.PrivateParameterManager
{
    public class PrivateParameterManagerProxy : InteropFramework.Interfaces.IInteropCallbackInit
    {

        /// <summary>
        /// Null until InitCallbackInterface accepts an IPrivateParameterManagerProxyCallback, and
        /// null again after ResetCallbackInterface.
        /// </summary>
        private IPrivateParameterManagerProxyCallback _proxyCallback;

        /// <summary>
        /// Any object that is not an IPrivateParameterManagerProxyCallback, or null, returns false
        /// and keeps the current callback.
        /// </summary>
        public bool InitCallbackInterface(InteropFramework.Interfaces.IInteropCallback callback)
        {
            var result = false;
            var proxyCallback = callback as IPrivateParameterManagerProxyCallback;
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

        public InteropFramework.Interfaces.IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as InteropFramework.Interfaces.IInteropCallback;
        }

        public event EventHandler<PrivateParameterChangedEventArgs> PrivateParameterChanged;

        /// <summary>
        /// The delegate is copied into a local before the null check, so a handler removed between
        /// the check and the call cannot cause a null reference. parameterName becomes the event's
        /// UniqueId.
        /// </summary>
        public virtual void OnPrivateParameterChanged(string parameterName, string parameterData)
        {
            var handler = PrivateParameterChanged;
            if (handler != null) handler(this, new PrivateParameterChangedEventArgs(parameterName, parameterData));
        }

        public event EventHandler<PrivateParameterChangingEventArgs> PrivateParameterChanging;

        /// <summary>
        /// parameterAllowAccess is only reported to handlers. The args' AllowAccess has a private
        /// setter and this method returns nothing, so a handler's decision does not come back
        /// through this call.
        /// </summary>
        public virtual void OnPrivateParameterChanging(string parameterName, string parameterData, bool parameterAllowAccess)
        {
            var handler = PrivateParameterChanging;
            if (handler != null) handler(this, new PrivateParameterChangingEventArgs(parameterName, parameterData, parameterAllowAccess));
        }

        public event EventHandler<PrivateParameterRangeChangedEventArgs> PrivateParameterRangeChanged;

        public virtual void OnPrivateParameterRangeChanged(string parameterName)
        {
            var handler = PrivateParameterRangeChanged;
            if (handler != null) handler(this, new PrivateParameterRangeChangedEventArgs(parameterName));
        }

        /// <summary>
        /// Returns 0 without a callback, which looks the same as having no private parameters.
        /// </summary>
        public int GetPrivateParameterCount()
        {
            var number = 0;
            if (_proxyCallback != null)
            {
                number = _proxyCallback.GetPrivateParameterCount();
            }
            return number;
        }

        /// <summary>
        /// Results come back through the ref arguments. Without a callback, these keep the caller's
        /// values and the result is false, so check the result before using them.
        /// </summary>
        public bool GetPrivateParameterInfo(int index, ref string uniqueId, ref string label,
                                            ref EPrivateParameterType type,
                                            ref EPrivateParameterRangeType rangeType,
                                            ref bool readOnly, ref bool visible, ref bool persistent)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetPrivateParameterInfo(index, ref uniqueId, ref label, ref type, ref rangeType,
                                                                ref readOnly, ref visible, ref persistent);
            }
            return result;
        }

        /// <summary>
        /// Numeric range as a long minimum and maximum; without a callback, both keep the caller's
        /// values.
        /// </summary>
        public bool GetPrivateParameterRange(int index, ref long minData, ref long maxData)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetPrivateParameterRange(index, ref minData, ref maxData);
            }
            return result;
        }

        /// <summary>
        /// The caller supplies the list and the callback fills it. Without a callback the list is
        /// left as it was.
        /// </summary>
        public bool GetPrivateParameterRange(int index, List<string> enumData)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetPrivateParameterRange(index, enumData);
            }
            return result;
        }

        public bool GetPrivateParameterRange(int index, List<long> enumData)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetPrivateParameterRange(index, enumData);
            }
            return result;
        }

        /// <summary>
        /// The text and long overloads both pass the id and value straight to the callback.
        /// </summary>
        public bool SetPrivateParameter(string uniqueId, string data)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.SetPrivateParameter(uniqueId, data);
            }
            return result;
        }

        public bool SetPrivateParameter(string uniqueId, long data)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.SetPrivateParameter(uniqueId, data);
            }
            return result;
        }

        public bool GetPrivateParameter(string uniqueId, ref string data)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetPrivateParameter(uniqueId, ref data);
            }
            return result;
        }

        /// <summary>
        /// On a false result without a callback, data keeps the value the caller passed in.
        /// </summary>
        public bool GetPrivateParameter(string uniqueId, ref long data)
        {
            var result = false;
            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetPrivateParameter(uniqueId, ref data);
            }
            return result;
        }
    }
}
