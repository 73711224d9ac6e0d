/*
 * Represents one physical quantity and the units that belong to it. Identity, type and label are
 * read live from a callback set by InitCallbackInterface and fall back to defaults (empty string,
 * PhysicalQuantityType.Unknown) before binding. The unit list is held locally and filled through
 * AddUnit.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Units.Definitions;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Units.Interfaces;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Units
{
    public class ParameterPhysicalQuantityProxy : IInteropCallbackInit
    {
        #region IInteropCallbackInit implementation

        /// <summary>
        /// Takes only an IParameterPhysicalQuantityProxyCallback; anything else, including null,
        /// leaves the old callback in place and returns false.
        /// </summary>
        public virtual bool InitCallbackInterface(IInteropCallback callback)
        {
            bool result = false;

            var proxyCallback = callback as IParameterPhysicalQuantityProxyCallback;
            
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

        #region IParameterPhysicalQuantityProxy implementation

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

        public PhysicalQuantityType Type
        {
            get
            {
                PhysicalQuantityType result = PhysicalQuantityType.Unknown;

                if (null != _proxyCallback)
                {
                    // Calls the callback's own GetType method, which yields the quantity type, not
                    // the runtime type of the callback object.
                    result = _proxyCallback.GetType();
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

        /// <summary>
        /// Returns the internal list directly, so adding a unit while a caller enumerates it
        /// throws.
        /// </summary>
        public IEnumerable<ParameterUnitProxy> UnitItems
        {
            get
            {
                return _unitList;
            }
        }

        /// <summary>
        /// Null and duplicate units are stored as given; the list is created with the object and
        /// never replaced in this class, so the result is always true.
        /// </summary>
        public bool AddUnit(ParameterUnitProxy unit)
        {
            bool result = false;

            if (null != _unitList)
            {
                _unitList.Add(unit);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Only empties the local list; the units' own callbacks are left as they are.
        /// </summary>
        public bool RemoveAllUnits()
        {
            bool result = false;

            if (null != _unitList)
            {
                _unitList.Clear();
                result = true;
            }

            return result;
        }

        #endregion

        #region Private declarations

        private List<ParameterUnitProxy> _unitList = new List<ParameterUnitProxy>();
        private IParameterPhysicalQuantityProxyCallback _proxyCallback = null;

        #endregion
    }
}
