/*
 * Holds the physical quantities of a parameter set and, through a callback, links the set to a
 * ParameterDictionaryProxy. The quantity list is kept locally and filled by AddPhysicalQuantity.
 * The connection is made entirely by the callback, so InitCallbackInterface must have succeeded
 * first.
 */
using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Units;


namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile
{
    public class ParameterUnitsProxy : IInteropCallbackInit
    {
        #region IInteropCallbackInit implementation

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool result = false;

            var proxyCallback = callback as IParameterUnitsProxyCallback;
            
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

        #region IParameterUnitsProxy implementation

        /// <summary>
        /// Returns the internal list itself, not a copy, so callers see later additions, and an
        /// enumeration in progress throws if a quantity is added meanwhile.
        /// </summary>
        public IEnumerable<ParameterPhysicalQuantityProxy> PhysicalQuantityItems
        {
            get
            {
                return _physicalQuantityList;
            }
        }

        /// <summary>
        /// Accepts null and duplicates; the list is never null here, so this always returns true.
        /// </summary>
        public bool AddPhysicalQuantity(ParameterPhysicalQuantityProxy physicalQuantity)
        {
            bool result = false;

            if (null != _physicalQuantityList)
            {
                _physicalQuantityList.Add(physicalQuantity);
                result = true;
            }

            return result;
        }

        public bool RemoveAllPhysicalQuantities()
        {
            bool result = false;

            if (null != _physicalQuantityList)
            {
                _physicalQuantityList.Clear();
                result = true;
            }

            return result;
        }

        public bool ConnectParameterDictionary(ParameterDictionaryProxy parameterDictionaryProxy)
        {
            bool result = false;
            if (null != _proxyCallback)
            {
                // Returns whatever the callback reports; returns false when no callback is bound.
                result = _proxyCallback.ConnectParameterDictionary(parameterDictionaryProxy);
            }

            return result;
        }

        #endregion

        #region Private declarations

        private List<ParameterPhysicalQuantityProxy> _physicalQuantityList = new List<ParameterPhysicalQuantityProxy>();
        private IParameterUnitsProxyCallback _proxyCallback = null;

        #endregion
    }
}
