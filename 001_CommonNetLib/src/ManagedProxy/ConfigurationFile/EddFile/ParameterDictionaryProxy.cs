/*
 * Keeps the parameter entries of a dictionary grouped by their 16-bit index and answers lookups
 * and filtered listings over them, while filter and unit operations are forwarded to a callback
 * object. Entries are added to and removed from the local map directly; the listing properties
 * rebuild a fresh list on every read and keep only visible entries. Structured entries are
 * expanded into their child entries for ParameterEntryItems and the searches built on it. A filter
 * set with sorting enabled stores the filter's unique-id list, and both listings are sorted by it
 * until the filter is reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.Comparer;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile
{
    public class ParameterDictionaryProxy : IInteropCallbackInit
    {
        #region IInteropCallbackInit implementation

        /// <summary>
        /// Binds the callback only when it implements IParameterDictionaryProxyCallback; otherwise
        /// the previous callback stays and false is returned. Without a bound callback, all filter
        /// and unit calls below return false.
        /// </summary>
        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool result = false;

            var proxyCallback = callback as IParameterDictionaryProxyCallback;
           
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

        #region IParameterComponentProxy implementation

        /// <summary>
        /// Flattens every list in the map and skips entries whose Visible is false, so an unbound
        /// entry never appears. The order follows the dictionary's enumeration and then each list's
        /// insertion order, unless a sort sequence is set.
        /// </summary>
        public IEnumerable<ParameterEntryBaseProxy> ParameterEntryBaseItems
        {
            get
            {
                var entryBaseItemsList = new List<ParameterEntryBaseProxy>();

                foreach (var parameterEntryBaseEntry in _parameterEntryBaseMap)
                {
                    foreach (ParameterEntryBaseProxy entryBaseItem in parameterEntryBaseEntry.Value)
                    {
                        if (entryBaseItem.Visible)
                        {
                            entryBaseItemsList.Add(entryBaseItem);
                        }
                    }
                }

                if (_sortSequence != null)
                {
                    SortParameterEntryBaseItems(ref entryBaseItemsList);
                }

                return entryBaseItemsList.AsEnumerable();
            }
        }

        public IEnumerable<ParameterEntryProxy> ParameterEntryItems
        {
            get
            {
                var entryItemsList = new List<ParameterEntryProxy>();

                foreach (var parameterEntryBaseEntry in _parameterEntryBaseMap)
                {
                    foreach (ParameterEntryBaseProxy entryBaseItem in parameterEntryBaseEntry.Value)
                    {
                        // Exact type comparison: an object of a class derived from
                        // ParameterEntryProxy or StructuredParameterEntryProxy matches neither
                        // branch and is left out.
                        if (entryBaseItem.GetType() == typeof(ParameterEntryProxy))
                        {
                            if (entryBaseItem.Visible)
                            {
                                entryItemsList.Add((ParameterEntryProxy)entryBaseItem);
                            }
                        }
                        else if (entryBaseItem.GetType() == typeof(StructuredParameterEntryProxy))
                        {
                            var structParamEntry = (StructuredParameterEntryProxy)entryBaseItem;
                            // A hidden structured entry hides all its children; a visible one
                            // contributes only its visible children, not itself.
                            if (structParamEntry.Visible)
                            {
                                foreach (ParameterEntryProxy variableEntryItem in structParamEntry.ParameterEntryItems)
                                {
                                    if (variableEntryItem.Visible)
                                    {
                                        entryItemsList.Add(variableEntryItem);
                                    }
                                }
                            }
                        }
                    }
                }

                if (_sortSequence != null)
                {
                    SortParameterEntryItems(ref entryItemsList);
                }

                return entryItemsList.AsEnumerable();
            }
        }

        /// <summary>
        /// Files the entry under the Index it reports at this moment, so it must be bound first; an
        /// unbound entry lands under 0. Several entries may share an index, and the same object can
        /// be added twice because nothing checks UniqueId here. Returns false only for a null
        /// argument.
        /// </summary>
        public bool AddParameter(ParameterEntryBaseProxy parameterEntryBase)
        {
            bool result = false;

            if (null != _parameterEntryBaseMap && null != parameterEntryBase)
            {
                if (!_parameterEntryBaseMap.ContainsKey(parameterEntryBase.Index))
                {
                    _parameterEntryBaseMap.Add(parameterEntryBase.Index, new List<ParameterEntryBaseProxy>() { parameterEntryBase });
                }
                else
                {
                    List<ParameterEntryBaseProxy> parameterEntryBaseList = _parameterEntryBaseMap[parameterEntryBase.Index];
                    if (null != parameterEntryBaseList)
                    {
                        parameterEntryBaseList.Add(parameterEntryBase);
                    }
                }

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Looks up the list by the entry's current Index and removes the first item with the same
        /// UniqueId, which need not be the same object. Returns true whenever the index exists,
        /// even if no item matched.
        /// </summary>
        public bool DeleteParameter(ParameterEntryBaseProxy parameterEntryBase)
        {
            bool result = false;

            if (null != _parameterEntryBaseMap && null != parameterEntryBase)
            {
                if (_parameterEntryBaseMap.ContainsKey(parameterEntryBase.Index))
                {
                    List<ParameterEntryBaseProxy> parameterEntryBaseList = _parameterEntryBaseMap[parameterEntryBase.Index];
                    if (null != parameterEntryBaseList)
                    {
                        foreach (ParameterEntryBaseProxy parameterEntryBaseItem in parameterEntryBaseList)
                        {
                            if (parameterEntryBaseItem.UniqueId == parameterEntryBase.UniqueId)
                            {
                                // Breaking right after Remove is required, because continuing the
                                // foreach over the modified list would throw.
                                parameterEntryBaseList.Remove(parameterEntryBaseItem);
                                break;
                            }
                        }

                        // Dropping the emptied key keeps ContainsKey true only for indexes that
                        // still hold entries.
                        if (parameterEntryBaseList.Count == 0)
                        {
                            _parameterEntryBaseMap.Remove(parameterEntryBase.Index);
                        }
                    }

                    result = true;
                }
            }


            return result;
        }

        public bool DeleteAllParameters()
        {
            bool result = false;

            if (null != _parameterEntryBaseMap)
            {
                _parameterEntryBaseMap.Clear();
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Matches by UniqueId among the visible, flattened entries of ParameterEntryItems, so
        /// structured parents are never returned, only their children; returns null if none match.
        /// The whole list is rebuilt, and possibly sorted, on each call.
        /// </summary>
        public ParameterEntryBaseProxy SearchParameter(string paramIDRef)
        {
            ParameterEntryBaseProxy result = ParameterEntryItems.FirstOrDefault((ParameterEntryProxy parameterEntryProxy) => parameterEntryProxy.IsEqual(paramIDRef));

            return result;
        }

        /// <summary>
        /// Returns the first entry at this index that is a StructuredParameterEntryProxy (derived
        /// types included, since 'is' is used) and ignores Visible; returns null when the index is
        /// absent or holds only plain entries.
        /// </summary>
        public ParameterEntryBaseProxy SearchBaseParameter(ushort index)
        {
            ParameterEntryBaseProxy result = null;
            if (null != _parameterEntryBaseMap && _parameterEntryBaseMap.ContainsKey(index))
            {
                foreach (ParameterEntryBaseProxy parameterEntryBase in _parameterEntryBaseMap[index])
                {
                    if (parameterEntryBase is StructuredParameterEntryProxy)
                    {
                        result = parameterEntryBase;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Goes straight to the list for the index instead of flattening the whole map. Children of
        /// a structured entry are checked by their own Visible flag only, unlike
        /// ParameterEntryItems, which also requires the parent to be visible.
        /// </summary>
        public ParameterEntryProxy SearchParameter(ushort index, byte subIndex)
        {
            ParameterEntryProxy result = null;
            if (_parameterEntryBaseMap.ContainsKey(index))
            {
                List<ParameterEntryBaseProxy> parameterEntryBaseList = _parameterEntryBaseMap[index];
                if (null != parameterEntryBaseList)
                {
                    foreach (ParameterEntryBaseProxy parameterEntryBase in parameterEntryBaseList)
                    {
                        if (parameterEntryBase.GetType() == typeof(ParameterEntryProxy))
                        {
                            if ((parameterEntryBase.Visible) &&
                               (((ParameterEntryProxy)parameterEntryBase).IsEqual(index, subIndex)))
                            {
                                result = (ParameterEntryProxy)parameterEntryBase;
                                break;
                            }
                        }
                        else if (parameterEntryBase.GetType() == typeof(StructuredParameterEntryProxy))
                        {
                            var structParamEntry = (StructuredParameterEntryProxy)parameterEntryBase;
                            foreach (ParameterEntryProxy variableEntryItem in structParamEntry.ParameterEntryItems)
                            {
                                if (variableEntryItem.Visible &&
                                    variableEntryItem.IsEqual(index, subIndex))
                                {
                                    result = variableEntryItem;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        public ParameterEntryProxy GetFirstParameter()
        {
            // Takes the first visible entry after any sorting, or null when there is none.
            ParameterEntryProxy result = ParameterEntryItems.FirstOrDefault();

            return result;
        }

        //
        // Parameter filter management
        //
        public bool SetParameterFilter(ParameterFilterProxy parameterFilter, bool sortParameterItems = false)
        {
            bool result = false;
            if (null != _proxyCallback)
            {
                // The sort state changes only when the callback accepts the filter. With
                // sortParameterItems, the filter's unique ids are copied into a new list, so later
                // changes to the filter's list do not alter the order; otherwise sorting is turned
                // off. On rejection the previous sort sequence stays.
                if (true == _proxyCallback.SetParameterFilter(parameterFilter))
                {
                    _sortSequence = (sortParameterItems) ? new List<string>(parameterFilter.ParameterUniqueIds) : null;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Hands the stored sequence to the comparer and sorts the list in place; the comparer
        /// decides where ids outside the sequence go. List.Sort is not stable, so entries that
        /// compare equal may change their relative order between reads.
        /// </summary>
        private void SortParameterEntryBaseItems(ref List<ParameterEntryBaseProxy> list)
        {
            var parameterEntryBaseProxyComparer = new ParameterEntryBaseProxyComparer();

            if (null != list  && null != _sortSequence)
            {
                parameterEntryBaseProxyComparer.SortSequence = _sortSequence;
                list.Sort(parameterEntryBaseProxyComparer);
            }
        }

        /// <summary>
        /// Same as SortParameterEntryBaseItems, applied to the flattened entry list used by
        /// ParameterEntryItems and the searches on it.
        /// </summary>
        private void SortParameterEntryItems(ref List<ParameterEntryProxy> list)
        {
            var parameterEntryProxyComparer = new ParameterEntryProxyComparer();

            if (null != list && null != _sortSequence)
            {
                parameterEntryProxyComparer.SortSequence = _sortSequence;
                list.Sort(parameterEntryProxyComparer);
            }
        }


        public bool ResetParameterFilter()
        {
            bool result = false;
            if (null != _proxyCallback)
            {
                // Clears the sort sequence only when the callback reports success, so listings
                // stay sorted if the reset fails.
                if (true == _proxyCallback.ResetParameterFilter())
                {
                    _sortSequence = null;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// The handle is passed by reference to the callback, which can write it. These
        /// handle-based filter calls only forward to the callback and never change the sort
        /// sequence used by the listings.
        /// </summary>
        public bool AddParameterFilter(ParameterFilterProxy parameterFilter, ref Int32 parameterFilterHandle)
        {
            bool result = false;
            if (null != _proxyCallback)
            {
                if (_proxyCallback.AddParameterFilter(parameterFilter, ref parameterFilterHandle))
                {
                    result = true;
                }
            }

            return result;
        }

        public bool GetParameterFilter(Int32 parameterFilterHandle, ref ParameterFilterProxy parameterFilter)
        {
            bool result = false;
            if (null != _proxyCallback)
            {
                if (true == _proxyCallback.GetParameterFilter(parameterFilterHandle, ref parameterFilter))
                {
                    result = true;
                }
            }

            return result;
        }

        public bool SetParameterFilter(Int32 parameterFilterHandle, ParameterFilterProxy parameterFilter)
        {
            bool result = false;
            if (null != _proxyCallback)
            {
                if (_proxyCallback.SetParameterFilter(parameterFilterHandle, parameterFilter))
                {
                    result = true;
                }
            }

            return result;
        }

        public bool ResetParameterFilter(Int32 parameterFilterHandle)
        {
            bool result = false;
            if (null != _proxyCallback)
            {
                if (true == _proxyCallback.ResetParameterFilter(parameterFilterHandle))
                {
                    result = true;
                }
            }

            return result;
        }

        //
        // Utility functions
        //
        public bool ResetStaticUnits()
        {
            bool result = false;
            if (null != _proxyCallback)
            {
                // Forwards to the callback; no local state of this class changes.
                if (true == _proxyCallback.ResetStaticUnits())
                {
                    result = true;
                }
            }

            return result;
        }
        #endregion
        #region Private declarations
        /// <summary>
        /// The key is the entry's Index at the time it was added; each value list holds at least
        /// one entry, because AddParameter creates lists with one item and DeleteParameter removes
        /// keys whose list empties.
        /// </summary>
        private readonly Dictionary<ushort, List<ParameterEntryBaseProxy>> _parameterEntryBaseMap = new Dictionary<ushort, List<ParameterEntryBaseProxy>>();
        /// <summary>
        /// Unique ids copied from the active filter; null means the listings keep their unsorted
        /// order.
        /// </summary>
        private List<string> _sortSequence;
        private IParameterDictionaryProxyCallback _proxyCallback = null;
        #endregion

    }
}
