using System;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Controls.SpinCtrl;
using CommonNetLib.Controls.TextBoxCtrl;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Controls
{
    /// <summary>
    /// Edits a COB-ID as two 16-bit halves of a 32-bit value, of which only the low word is range
    /// checked.
    /// </summary>
    public class CobIdParameterEditViewModel : ParameterEditViewModel
    {
        #region  ===== Implicit Local Data
        
        /// <summary>
        /// Valid and ValidValue are only stored here and raise no change notification.
        /// </summary>
        private bool _valid = true;
        private bool _validValue = true; 

        #endregion

        #region  ===== interface

        public bool Valid
        {
            get
            {
                return _valid;
            }

            set
            {
                _valid = value;
            }
        }

        public bool ValidValue
        {
            get
            {
                return _validValue;
            }

            set
            {
                _validValue = value;
            }
        }

        /// <summary>
        /// Lower two Bytes of the Cob-Id value
        /// </summary>
        public long HighIntValue
        {
            get 
            { 
                return Convert.ToUInt32(Int2DoubleWord(Convert.ToUInt32(IntValue))[0]); 
            }

            set
            {
                // Values above 0xFFFF make Convert.ToUInt16 throw an OverflowException.
                uint val = Convert.ToUInt32(value);
                ushort[] arr = Int2DoubleWord(Convert.ToUInt32(IntValue));
                this.IntValue = DoubleInt2Long(Convert.ToUInt16(val), arr[1]);

                OnPropertyChanged("HighIntValue");
            }
        }

        /// <summary>
        /// Upper two Bytes of the Cob-Id value
        /// </summary>
        public long LowIntValue
        {
            get
            { 
                return Convert.ToUInt32(Int2DoubleWord(Convert.ToUInt32(IntValue))[1]); 
            }

            set
            {
                ushort[] arr = Int2DoubleWord(Convert.ToUInt32(IntValue));
                this.IntValue = DoubleInt2Long(arr[0], Convert.ToUInt16(value));

                OnPropertyChanged("LowIntValue");
            }
        }

        /// <summary>
        /// Minimum value for the Upper Cob-Id bytes
        /// </summary>
        public long LowIntValueMin
        {
            get
            {
                return Convert.ToUInt32(Int2DoubleWord(Convert.ToUInt32(IntValueMin))[1]); 
            }
        }

        /// <summary>
        /// Maximum value for the Upper Cob-Id bytes
        /// </summary>
        public long LowIntValueMax
        {
            get
            {
                return Convert.ToUInt32(Int2DoubleWord(Convert.ToUInt32(IntValueMax))[1]);
            }
        }
        
        /// <summary>
        /// Minimum value for the Lower Cob-Id bytes
        /// = 0x181
        /// </summary>
        public uint HighIntValueMin { get { return 385; } }

        /// <summary>
        /// Maximum value for the Lower Cob-Id bytes
        /// = 0x57F
        /// </summary>
        public uint HighIntValueMax { get { return 1407; } }

        #region RangeIndependentHandling
        /// <summary>
        /// Restores the stored value if the current value is invalid or out of range
        /// </summary>
        protected override void OnLostFocus()
        {
            // An invalid entry or a low word outside 385 to 1407 is replaced by the low word of
            // the value held in the parameter model; if that read fails the entry stays.
            if (IsValid == false || ValidHighValue(HighIntValue) == false)
            {
                string errorStr = string.Empty;
                long val = 0;

                if (ParameterModel.GetValue(ref val, ref errorStr))
                {
                    // Masking keeps only the low 16 bits, for example 0x80000281 restores 0x281.
                    HighIntValue = val & 0xFFFF;
                }
            }

            base.OnLostFocus();
        }

        /// <summary>
        /// Rollover Support.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSpin(SpinEventArgs e)
        {
            //  Managed  Event-Handler
            if (e != null && IsReadOnly == false)
            {
                // Spinning changes only the low word, bounded by HighIntValueMin and
                // HighIntValueMax; the upper word is kept.
                if (Format == DaltelixTextBox.EDataFormat.DF_HEX || Format == DaltelixTextBox.EDataFormat.DF_INT)
                {
                    var val = e.GetNewValue(HighIntValue, HighIntValueMin, HighIntValueMax);
                    this.IntValue = DoubleInt2Long((ushort)val, (ushort)LowIntValue);
                }

                // Written even in other formats, where IntValue was not changed.
                WriteModelData();
            }

            // Both halves are derived from IntValue, so both are refreshed after any spin.
            OnPropertyChanged("LowIntValue");
            OnPropertyChanged("HighIntValue");
         }

        public override void OnChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            base.OnChanged(sender, e);

            // An outside change to the parameter can alter both halves.
            OnPropertyChanged("LowIntValue");
            OnPropertyChanged("HighIntValue");
        }

        #endregion

        #region COB ID calculation
        /// <summary>
        /// decomposes a double word into two words
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        private ushort[] Int2DoubleWord(uint a)
        {
            ushort[] array = new ushort[2];

            // Example: 0x80000281 gives [0x0281, 0x8000].
            array[0] = (ushort)(a & 0xFFFF);
            array[1] = (ushort)(a >> 16);
            return array;
        }

        /// <summary>
        /// composes two words into a double word
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private uint DoubleInt2Long(ushort a, ushort b)
        {
            // Inverse of Int2DoubleWord: b becomes the upper word, a the lower.
            return ((uint)b << 16) | a;
        }

        #endregion

        private bool ValidHighValue(long value)
        {
            // Only the lower 16 bits are tested, against 385 to 1407 inclusive.
            return ((value & 0xFFFF) <= HighIntValueMax) && ((value & 0xFFFF) >= HighIntValueMin);
        }

        #endregion
    }
}
