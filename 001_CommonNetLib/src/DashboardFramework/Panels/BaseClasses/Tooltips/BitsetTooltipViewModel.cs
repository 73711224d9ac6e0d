/*
 * Tooltip model that shows a named numeric parameter as a list of labelled bits. Entries are added
 * in bit order, one Add call per bit position. Setting ParameterValue refreshes each entry's State
 * from the matching bit of the value. Clear resets positions, value, texts and entries so the
 * tooltip can be filled again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;

namespace CommonNetLib.DashboardFramework.Panels.BaseClasses.Tooltips
{
    public class BitsetTooltipViewModel : UiElementViewModel
    {
        #region Fields

        private string _parameterName;
        private string _parameterValueDisplay;
        private long _parameterValue;
        private List<BitsetTooltipEntry> _bitsetEntryList;
        /// <summary>
        /// The next bit position to hand out; it advances on every Add, including calls whose entry
        /// is skipped.
        /// </summary>
        private int _topIndex = 0;

        #endregion

        #region Constructors

        public BitsetTooltipViewModel()
            : base("BitsetTooltipViewModel")
        {
        }

        #endregion

        #region Public Properties

        public string ParameterName
        {
            get { return _parameterName; }
            set
            {
                _parameterName = value;
                OnPropertyChanged("ParameterName");
            }
        }

        public long ParameterValue
        {
            get { return _parameterValue; }
            set
            {
                _parameterValue = value;
                UpdateState();
                OnPropertyChanged("ParameterValue");
            }
        }

        public string ParameterValueDisplay
        {
            get { return _parameterValueDisplay; }
            set
            {
                _parameterValueDisplay = value;
                OnPropertyChanged("ParameterValueDisplay");
            }
        }

        public List<BitsetTooltipEntry> BitsetEntryList
        {
            get { return _bitsetEntryList ?? (_bitsetEntryList = new List<BitsetTooltipEntry>()); }
            private set
            {
                _bitsetEntryList = value;
                OnPropertyChanged("BitsetEntryList");
            }
        }

        #endregion
        #region Public Methods

        public void Add(string label)
        {
            Add(new BitsetTooltipEntry { Label = label });
        }

        public void Add(string label, bool state)
        {
            Add(new BitsetTooltipEntry { Label = label, State = state });
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Null or empty labels are not listed but still use up a position, so Add("A"), Add(""),
        /// Add("C") maps A to bit 0 and C to bit 2. Storing the same list back through the setter
        /// raises PropertyChanged for it.
        /// </summary>
        private void Add(BitsetTooltipEntry entry)
        {
            entry.Index = _topIndex;
            
            if (!String.IsNullOrEmpty(entry.Label))
            {
                var list = BitsetEntryList;
                list.Add(entry);
                BitsetEntryList = list;
            }

            _topIndex++;

        }

        private void UpdateState()
        {
            // Only the low 32 bits of the long count, because of the int cast. For example, value
            // 5 (binary 101) sets the entries at positions 0 and 2 to true and the one at 1 to
            // false.
            BitArray bits = new BitArray(new [] { (int) ParameterValue });
            var entryList = BitsetEntryList.ToArray();
            // Each entry reads the bit at its Index; entries whose Index lies beyond the 32 bits
            // are not touched.
            for (var i = 0; i < entryList.Length; i++)
            {
                if (entryList[i].Index < bits.Count)
                    entryList[i].State = Convert.ToBoolean(bits[entryList[i].Index]);
            }

            // A new list instance is stored, so the property holds a different reference when its
            // change notification fires.
            BitsetEntryList = new List<BitsetTooltipEntry>(entryList);
            
        }

        public void Clear()
        {
            _topIndex = 0;
            // The value is reset before the list is cleared, so the existing entries first have
            // State recomputed to false. The final Clear raises no property notification of its
            // own.
            ParameterValue = 0;
            ParameterName = string.Empty;
            ParameterValueDisplay = string.Empty;
            BitsetEntryList.Clear();
        }

        #endregion

    }
}
