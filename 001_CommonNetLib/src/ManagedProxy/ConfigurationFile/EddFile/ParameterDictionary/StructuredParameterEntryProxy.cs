using System;
using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary
{
    /// <summary>
    /// <see cref="StructuredParameterEntryProxy"/> is a proxy for <see cref="CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.XmlDataClasses.StructuredParameterEntry"/>.
    /// </summary>
    public class StructuredParameterEntryProxy : ParameterEntryBaseProxy, IInteropCallbackInit
    {
        #region Fields

        /// Implements <see cref="IStructuredParameterEntryProxyCallback"/> as COM interface.
        private IStructuredParameterEntryProxyCallback _proxyCallback;
        /// <summary>
        /// Owned child entries; Clone copies each one, so clones never share child instances.
        /// </summary>
        private readonly List<ParameterEntryProxy> _parameterEntryList = new List<ParameterEntryProxy>();
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor with no parameters, needed for COM interface.
        /// </summary>
        public StructuredParameterEntryProxy()
        {

        }

        /// <summary>
        /// Copy constructor, needed for clone, because .NET Clone() uses internal constructor for creation and we get COM-Exception since
        /// constructor is called without callback interface.
        /// </summary>
        /// <param name="parameterEntryProxy">The parameter entry proxy.</param>
        private StructuredParameterEntryProxy(StructuredParameterEntryProxy parameterEntryProxy)
        {
            if (null != parameterEntryProxy)
            {
                // The callback must be passed to the base first because the private copy
                // constructor bypasses the public InitCallbackInterface path.
                base.InitCallbackInterface(parameterEntryProxy._proxyCallback as IInteropCallback);
                _proxyCallback = parameterEntryProxy._proxyCallback;

                foreach (var entry in parameterEntryProxy._parameterEntryList)
                {
                    // Deep copy: each child is cloned too, so changes to a clone's children never
                    // reach the source.
                    _parameterEntryList.Add(entry.Clone() as ParameterEntryProxy);
                }
            }
        }

        #endregion

        #region IInteropCallbackInit
        
        /// <summary>
        /// Inits callback interface.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <returns></returns>
        public override bool InitCallbackInterface(IInteropCallback callback)
        {
            var result = false;

            var proxyCallback = callback as IStructuredParameterEntryProxyCallback;

            // Pass callback object to base class
            if (proxyCallback != null)
            {
                base.InitCallbackInterface(callback);
                _proxyCallback = proxyCallback;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Resets the callback interface.
        /// </summary>
        public void ResetCallbackInterface()
        {
            // Only the local reference is cleared; the base class keeps its own callback.
            _proxyCallback = null;
        }

        /// <summary>
        /// Gets the callback interface.
        /// </summary>
        /// <returns></returns>
        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as IInteropCallback;
        }

        #endregion IInteropCallbackInit


        #region Properties

        /// <summary>
        /// Gets the parameter entry items.
        /// </summary>
        public IEnumerable<ParameterEntryProxy> ParameterEntryItems
        {
            get
            {
                var parameterEntryList = new List<ParameterEntryProxy>();
                // A new list of the visible entries is built on every read, so callers may change
                // it without affecting the stored children, but each read costs a full pass.
                foreach (var entry in _parameterEntryList)
                {
                    if (entry.Visible)
                    {
                        parameterEntryList.Add(entry);
                    }
                }

                return parameterEntryList;
            }
        }
                
        #endregion

        #region Overrides

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            return new StructuredParameterEntryProxy(this);
        }

        #endregion

        #region Add / Remove Children

        /// <summary>
        /// Adds the parameter.
        /// </summary>
        /// <param name="parameterEntry">The parameter entry.</param>
        /// <returns>true, if successful</returns>
        public bool AddParameter(ParameterEntryProxy parameterEntry)
        {
            var result = false;

            if (null != _parameterEntryList && null != parameterEntry)
            {
                _parameterEntryList.Add(parameterEntry);
                result = true;
            }

            return result;
        }
        
        /// <summary>
        /// Deletes the parameter.
        /// </summary>
        /// <param name="parameterEntry">The parameter entry.</param>
        /// <returns>true, if successful</returns>
        public bool DeleteParameter(ParameterEntryProxy parameterEntry)
        {
            var result = false;

            if (null != _parameterEntryList && null != parameterEntry)
            {
                // Returns true even when the entry was not in the list.
                _parameterEntryList.Remove(parameterEntry);                
                result = true;
            }

            return result;
        }

        public bool DeleteAllParameters()
        {
            var result = false;

            if (null != _parameterEntryList)
            {
                _parameterEntryList.Clear();
                result = true;
            }

            return result;
        }

        #endregion Add / Remove Children

        #region Find Parameter Entry
                /// <summary>
        /// Searches the parameter.
        /// </summary>
        /// <param name="uniqueId">The unique identifier.</param>
        /// <returns></returns>
        public ParameterEntryBaseProxy SearchParameter(string uniqueId)
        {
            ParameterEntryBaseProxy result = null;

            if (null != _proxyCallback)
            {
                // The search goes through the native side, not the local child list, so it can
                // find entries that were never added here.
                result = _proxyCallback.SearchParameter(uniqueId);
            }

            return result;
        }

        /// <summary>
        /// Searches the parameter.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="subIndex">The sub index.</param>
        /// <returns></returns>
        public ParameterEntryProxy SearchParameter(UInt16 index, UInt16 subIndex)
        {
            ParameterEntryProxy result = null;

            if (null != _proxyCallback)
            {
                result = _proxyCallback.SearchParameter(index, subIndex);
            }

            return result;
        }

        /// <summary>
        /// Gets the number of sub parameters.
        /// </summary>
        /// <returns>The number of sub parameters.</returns>
        public Int32 GetNumberOfSubParameters()
        {
            var result = 0;

            if (null != _proxyCallback)
            {
                result = _proxyCallback.GetNumberOfSubParameters();
            }

            return result;
        }

        #endregion Find Parameter Entry
    }
}
