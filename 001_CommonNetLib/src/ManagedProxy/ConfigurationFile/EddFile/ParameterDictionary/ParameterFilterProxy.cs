using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary
{
    /// <summary>
    /// Proxy parameter filter class to access to the GUI the parameter filter dictionary information
    /// and use its associate functions.
    /// </summary>
    public class ParameterFilterProxy : IInteropCallbackInit
    {
        /// <summary>
        /// All members return their fallback values while this is null: IsEmpty reports true, Name
        /// and Description are empty, and ParameterUniqueIds is an empty list.
        /// </summary>
        private IParameterFilterProxyCallback _proxyCallback;

        #region IInteropCallbackInit members

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool result = false;
            IParameterFilterProxyCallback paramFilterCallback = callback as IParameterFilterProxyCallback;

            if (paramFilterCallback != null)
            {
                _proxyCallback = paramFilterCallback;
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

        #region public function

        /// <summary>
        /// Checks if the filter is empty or not.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                bool empty = true;

                if (_proxyCallback != null)
                {
                    empty = _proxyCallback.IsEmpty();
                }
                return empty;
            }
        }
        /// <summary>
        /// Returns the parameter filter name of the parameter
        /// </summary>
        public string Name
        {
            get
            {
                string name = string.Empty;

                if (_proxyCallback != null)
                {
                    name = _proxyCallback.GetName();
                }
                return name;
            }
        }
        /// <summary>
        /// Returns the parameter filter description of the parameter
        /// </summary>
        public string Description
        {
            get
            {
                string description = string.Empty;

                if (_proxyCallback != null)
                {
                    description = _proxyCallback.GetDescription();
                }
                return description;
            }
        }
        /// <summary>
        /// Returns all the parameter unique ids of a filter.
        /// </summary>
        public IEnumerable<string> ParameterUniqueIds
        {
            get
            {
                // A new list is returned on each read, filled in by the callback, so callers may
                // change it without affecting the filter.
                List<string> paramUniqueIdList = new List<string>();

                if (_proxyCallback != null)
                {
                    _proxyCallback.GetUniqueIds(paramUniqueIdList);
                }
                return paramUniqueIdList;
            }
        }

        #endregion
    }
}
