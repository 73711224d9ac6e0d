/*
 * Forwards option reads and writes from managed code to an interop callback, and raises an Update
 * event for managed listeners. Options are addressed by a group and a name. InitCallbackInterface
 * must first be given an object that implements IOptionsProviderProxyCallback. Until then, and
 * after ResetCallbackInterface, every forwarding method returns false and does not pass anything
 * on. Values come as bool, long or string, minimum and maximum values only as long, and enum
 * entries as a list of strings. OnUpdate is the one path by which a change notice reaches the
 * subscribers of Update.
 */
namespace CommonNetLib.ManagedProxy.OptionsManager
{
    using System;
    using System.Collections.Generic;

    using CommonNetLib.InteropFramework.Interfaces;
    using CommonNetLib.ManagedProxy.OptionsManager.Interfaces;

    public class OptionsProviderProxy : IInteropCallbackInit
    {
        /// <summary>
        /// The one link to the native side, read by every forwarding method, so replacing or
        /// clearing it changes the target of all later calls at once.
        /// </summary>
        private IOptionsProviderProxyCallback _proxyCallback = null;

        /// <summary>
        /// Accepts only a callback that also implements IOptionsProviderProxyCallback. A null or
        /// different callback returns false and keeps any callback set earlier, so a failed call
        /// does not disconnect the proxy.
        /// </summary>
        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool result = false;
            IOptionsProviderProxyCallback proxyCallback = callback as IOptionsProviderProxyCallback;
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

        /// <summary>
        /// Returns the stored callback, or null before initialization and after a reset.
        /// </summary>
        public IInteropCallback GetCallbackInterface()
        {
            return this._proxyCallback as IInteropCallback;
        }

        /// <summary>
        /// Raised through OnUpdate with empty event data, so handlers are told that something
        /// changed but not which group or name.
        /// </summary>
        public event EventHandler Update;

        /// <summary>
        /// Returns the callback's own result for subscribing to changes of the given option, and
        /// false when no callback is set.
        /// </summary>
        public bool RegisterEvents(string group, string name)
        {
            bool result = false;

            if (this._proxyCallback != null)
            {
                result = this._proxyCallback.RegisterEvents(group, name);
            }

            return result;
        }

        public bool UnregisterEvents()
        {
            bool result = false;

            if (this._proxyCallback != null)
            {
                result = this._proxyCallback.UnregisterEvents();
            }

            return result;
        }

        /// <summary>
        /// The handler is copied to a local before the null test, so a subscriber that detaches on
        /// another thread between the test and the call cannot make the call hit null.
        /// </summary>
        public virtual void OnUpdate()
        {
            EventHandler handler = this.Update;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The ref value goes straight to the callback. The result is true only if a callback is
        /// set and reports success. With no callback, the caller's value is left as passed.
        /// </summary>
        public bool GetOptionValue(string group, string name, ref bool value)
        {
            bool result = false;

            if ((this._proxyCallback != null)
                && (this._proxyCallback.GetOptionValue(group, name, ref value)))
            {
                result = true;
            }

            return result;
        }

        public bool GetOptionValue(string group, string name, ref long value)
        {
            bool result = false;

            if ((this._proxyCallback != null)
                && (this._proxyCallback.GetOptionValue(group, name, ref value)))
            {
                result = true;
            }

            return result;
        }

        public bool GetOptionValue(string group, string name, ref string value)
        {
            bool result = false;

            if ((this._proxyCallback != null)
                && (this._proxyCallback.GetOptionValue(group, name, ref value)))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Limits exist only as long. There is no bool or string overload for a minimum or a
        /// maximum.
        /// </summary>
        public bool GetOptionValueMin(string group, string name, ref long valueMin)
        {
            bool result = false;

            if ((this._proxyCallback != null)
                && (this._proxyCallback.GetOptionValueMin(group, name, ref valueMin)))
            {
                result = true;
            }

            return result;
        }

        public bool GetOptionValueMax(string group, string name, ref long valueMax)
        {
            bool result = false;

            if ((this._proxyCallback != null)
                && (this._proxyCallback.GetOptionValueMax(group, name, ref valueMax)))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// The list is passed by ref, so the callback can fill the caller's list or hand back a
        /// different instance. Read enumEntries after the call rather than keeping the old
        /// reference.
        /// </summary>
        public bool GetOptionEnumEntries(string group, string name, ref List<string> enumEntries)
        {
            bool result = false;

            if ((this._proxyCallback != null)
                && (this._proxyCallback.GetOptionEnumEntries(group, name, ref enumEntries)))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Returns the group, name and type of the related parent option through three ref strings,
        /// all filled by a single callback call.
        /// </summary>
        public bool GetParentOptionInfo(string group, string name, ref string parentGroup, ref string parentName, ref string parentType)
        {
            bool result = false;

            if ((this._proxyCallback != null)
                && (this._proxyCallback.GetParentOptionInfo(group, name, ref parentGroup, ref parentName, ref parentType)))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// The value is passed through unchanged, with no range or type check here. False means
        /// either that no callback is set or that the callback refused the value.
        /// </summary>
        public bool SetOptionValue(string group, string name, bool value)
        {
            bool result = false;

            if ((this._proxyCallback != null) 
                && (this._proxyCallback.SetOptionValue(group, name, value))) 
            {
                result = true;
            }

            return result;
        }

        public bool SetOptionValue(string group, string name, long value)
        {
            bool result = false;

            if ((this._proxyCallback != null) 
                && (this._proxyCallback.SetOptionValue(group, name, value))) 
            {
                result = true;
            }

            return result;
        }

        public bool SetOptionValue(string group, string name, string value)
        {
            bool result = false;

            if ((this._proxyCallback != null) 
                && (this._proxyCallback.SetOptionValue(group, name, value))) 
            {
                result = true;
            }

            return result;
        }

        public bool SetOptionValueMin(string group, string name, long valueMin)
        {
            bool result = false;

            if ((this._proxyCallback != null) 
                && (this._proxyCallback.SetOptionValueMin(group, name, valueMin))) 
            {
                result = true;
            }

            return result;
        }

        public bool SetOptionValueMax(string group, string name, long valueMax)
        {
            bool result = false;

            if ((this._proxyCallback != null) 
                && (this._proxyCallback.SetOptionValueMax(group, name, valueMax))) 
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// The caller's list is handed over without being copied here.
        /// </summary>
        public bool SetOptionEnumEntries(string group, string name, List<string> enumEntries)
        {
            bool result = false;

            if ((this._proxyCallback != null) 
                && (this._proxyCallback.SetOptionEnumEntries(group, name, enumEntries))) 
            {
                result = true;
            }

            return result;
        }
    }
}
