/*
 * Forwards parameter filter requests from managed code to an interop callback, and raises
 * FilterAdded and FilterRemoved for managed listeners. A callback that implements
 * IParameterFilterManagerProxyCallback must first be installed through InitCallbackInterface.
 * Without one, every request returns false. Filters are addressed by name, and the two
 * notification methods wrap that name in ParameterFilterManagerChangedEventArgs.
 */
namespace CommonNetLib.ManagedProxy.ParameterFilterManager
{
    using System;
    using System.Collections.Generic;

    using CommonNetLib.InteropFramework.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
    using CommonNetLib.ManagedProxy.ParameterFilterManager.Events;
    using CommonNetLib.ManagedProxy.ParameterFilterManager.Interfaces;

    public class ParameterFilterManagerProxy : IInteropCallbackInit
    {
        private IParameterFilterManagerProxyCallback _proxyCallback = null;

        /// <summary>
        /// A null or mismatched callback returns false and keeps the callback set before.
        /// </summary>
        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool result = false;
            IParameterFilterManagerProxyCallback proxyCallback = callback as IParameterFilterManagerProxyCallback;
            if (proxyCallback != null)
            {
                this._proxyCallback = proxyCallback;
                result = true;
            }
            return result;
        }

        public void ResetCallbackInterface()
        {
            this._proxyCallback = null;
        }

        public IInteropCallback GetCallbackInterface()
        {
            return this._proxyCallback as IInteropCallback;
        }

        public event EventHandler<ParameterFilterManagerChangedEventArgs> FilterAdded;
        public event EventHandler<ParameterFilterManagerChangedEventArgs> FilterRemoved;

        /// <summary>
        /// The list is passed by value, so the callback can change the contents of the caller's
        /// instance but cannot replace it.
        /// </summary>
        public bool GetParameterFilterNames(List<string> filterNames)
        {
            bool result = false;

            if (this._proxyCallback != null)
            {
                result = this._proxyCallback.GetParameterFilterNames(filterNames);
            }

            return result;
        }

        /// <summary>
        /// Unlike the name list, the filter is passed by ref, so the callback can supply a new
        /// ParameterFilterProxy instance.
        /// </summary>
        public bool GetParameterFilter(string filterName, ref ParameterFilterProxy parameterFilter)
        {
            bool result = false;

            if (this._proxyCallback != null)
            {
                result = this._proxyCallback.GetParameterFilter(filterName, ref parameterFilter);
            }

            return result;
        }

        public bool SetSelectedParameterFilter(string filterName)
        {
            bool result = false;

            if (this._proxyCallback != null)
            {
                result = this._proxyCallback.SetSelectedParameterFilter(filterName);
            }

            return result;
        }

        public bool GetSelectedParameterFilter(ref string filterName)
        {
            bool result = false;

            if (this._proxyCallback != null)
            {
                result = this._proxyCallback.GetSelectedParameterFilter(ref filterName);
            }

            return result;
        }

        /// <summary>
        /// selectedFilterName is passed by ref, so the callback can replace the name the caller
        /// passed in.
        /// </summary>
        public bool DefineParameterFilter(ref string selectedFilterName)
        {
            bool result = false;

            if (this._proxyCallback != null)
            {
                result = this._proxyCallback.DefineParameterFilter(ref selectedFilterName);
            }

            return result;
        }

        /// <summary>
        /// The handler is copied to a local before the test, so a concurrent unsubscribe cannot
        /// null it between test and call. A new event data object is built for each raise.
        /// </summary>
        public virtual void OnFilterAdded(string filterName)
        {
            EventHandler<ParameterFilterManagerChangedEventArgs> handler = this.FilterAdded;
            if (handler != null)
            {
                handler(this, new ParameterFilterManagerChangedEventArgs(filterName));
            }
        }

        public virtual void OnFilterRemoved(string filterName)
        {
            EventHandler<ParameterFilterManagerChangedEventArgs> handler = this.FilterRemoved;
            if (handler != null)
            {
                handler(this, new ParameterFilterManagerChangedEventArgs(filterName));
            }
        }
    }
}
