/*
 * Wraps one parameter entry whose data all comes from a callback object set through
 * InitCallbackInterface. Until a callback is set, every property returns a fixed default (empty
 * string, 0 or false), so the entry can be built and stored before it is bound.
 */
using System;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary
{
    public class ParameterEntryBaseProxy : ICloneable
    {
        #region ICloneable implementation
        /// <summary>
        /// The new object is a plain ParameterEntryBaseProxy that shares this callback reference,
        /// so both objects read the same values.
        /// </summary>
        public virtual object Clone()
        {
            ParameterEntryBaseProxy clonedItem = new ParameterEntryBaseProxy();
            clonedItem._proxyCallback = _proxyCallback;
            return clonedItem;
        }
        #endregion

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
                    result = _proxyCallback.GetParameterName();
                }

                return result;
            }
        }

        /// <summary>
        /// Index is the key that ParameterDictionaryProxy files entries under; an unbound entry
        /// reports 0.
        /// </summary>
        public UInt16 Index
        {
            get
            {
                UInt16 result = 0;

                if (null != _proxyCallback)
                {
                    result = _proxyCallback.GetIndex();
                }

                return result;
            }
        }

        public bool Visible
        {
            get
            {
                bool result = false;
                if (null != _proxyCallback)
                {
                    result = _proxyCallback.IsVisible();
                }

                return result;
            }
        }

        /// <summary>
        /// Compares against UniqueId, so on an unbound entry this is true only for an empty string.
        /// </summary>
        public bool IsEqual(string uniqueId)
        {
            return UniqueId == uniqueId;
        }

        public bool IsEqual(UInt16 index)
        {
            return Index == index;
        }

        #region IInteropCallbackInit implementation
        /// <summary>
        /// Accepts only callbacks that implement IParameterEntryBaseProxyCallback; any other object
        /// or null leaves the current callback unchanged and returns false.
        /// </summary>
        public virtual bool InitCallbackInterface(IInteropCallback callback)
        {
            bool result = false;

            var proxyCallback = callback as IParameterEntryBaseProxyCallback;

            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                result = true;
            }

            return result;
        }

        #endregion

        #region Private declarations

        private IParameterEntryBaseProxyCallback _proxyCallback = null;
        #endregion

    }
}
