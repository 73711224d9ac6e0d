/*
 * Exposes a data recorder trigger attribute through a callback object handed in by
 * InitCallbackInterface. Nearly every member forwards to that callback, and when none is set it
 * returns a default (empty string, zero, Unknown, null or false) instead of throwing. A parameter
 * dictionary, set separately, lets ReferenceParameter turn the callback's index/subindex pair into
 * a parameter entry. UpdateUnit joins both: it copies a source parameter's active unit onto the
 * reference parameter and onto this attribute, then copies the reference parameter's decimal
 * places and value format here. Both the callback and the dictionary must be initialized before
 * UpdateUnit can do anything.
 */
using System;
using System.Collections.Generic;

using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Triggers.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.InteropFramework.Interfaces;

namespace CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Triggers
{
    public class DataRecorderTriggerAttributeProxy : IInteropCallbackInit
    {
        /// <summary>
        /// Sole source of attribute data; null until InitCallbackInterface succeeds and again after
        /// ResetCallbackInterface, which is why every member checks it first.
        /// </summary>
        private IDataRecorderTriggerAttributeProxyCallback _proxyCallback;
        private ParameterViewConnectionManagerProxy _connectionManager;
        /// <summary>
        /// Read only by ReferenceParameter, to resolve the index/subindex pair reported by the
        /// callback.
        /// </summary>
        private ParameterDictionaryProxy _parameterDictionary;

        /// <summary>
        /// Accepts only callbacks that implement the trigger attribute callback interface; a null
        /// or other callback returns false and leaves any earlier callback in place.
        /// </summary>
        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool bRetVal = false;
            IDataRecorderTriggerAttributeProxyCallback proxyCallback = callback as IDataRecorderTriggerAttributeProxyCallback;
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                bRetVal = true;
            }

            return bRetVal;
        }


        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        /// <summary>
        /// Hands back the stored callback typed as IInteropCallback, or null before initialization
        /// or after a reset.
        /// </summary>
        public IInteropCallback GetCallbackInterface()
        {
            object obj = _proxyCallback;
            return obj as IInteropCallback;
        }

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
        /// The getter uses the double GetValue overload, discards the unit and ignores the success
        /// flag, so with no callback it yields 0.0 just like a real zero value.
        /// </summary>
        public double Value
        {
            get
            {
                double value = 0.0;
                string unit = string.Empty;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetValue(ref value, ref unit);
                }
                return value;
            }
            set
            {
                // The setter forwards to the double SetValue and drops its boolean result, so a
                // rejected write is silent.
                double val = value;

                if (_proxyCallback != null)
                {
                    _proxyCallback.SetValue(val);
                }
            }
        }

        /// <summary>
        /// Returns 0 when no callback is set, which cannot be told apart from a real channel 0.
        /// </summary>
        public int ChannelIndex
        {
            get
            {
                int index = 0;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetChannelIndex(ref index);
                }
                return index;
            }
        }

        /// <summary>
        /// DecimalPlaces and DefaultValueFormat share one get/set pair on the callback, so each
        /// getter reads both values and keeps only its own.
        /// </summary>
        public uint DecimalPlaces
        {
            get
            {
                uint decimalPlaces = 0;
                if (_proxyCallback != null)
                {
                    ValueFormat format = ValueFormat.Unknown;
                    _proxyCallback.GetDefaultValueFormat(ref format, ref decimalPlaces);
                }
                return decimalPlaces;
            }
            set
            {
                if (_proxyCallback != null)
                {
                    // Passes the format the callback currently reports, so only the decimal places
                    // change.
                    _proxyCallback.SetDefaultValueFormat(DefaultValueFormat, value);
                }
            }
        }

        public ValueFormat DefaultValueFormat
        {
            get
            {
                ValueFormat format = ValueFormat.Unknown;
                if (_proxyCallback != null)
                {
                    UInt32 decimalPlaces = 0;
                    _proxyCallback.GetDefaultValueFormat(ref format, ref decimalPlaces);
                }
                return format;
            }
            set
            {
                if (_proxyCallback != null)
                {
                    // Reads DecimalPlaces back through the callback first, so only the format
                    // changes.
                    _proxyCallback.SetDefaultValueFormat(value, DecimalPlaces);
                }
            }
        }

        /// <summary>
        /// Null when there is no callback, when the callback reports no reference parameter, or
        /// when no dictionary has been set; otherwise whatever SearchParameter returns for that
        /// index and subindex.
        /// </summary>
        public ParameterEntryProxy ReferenceParameter
        {
            get
            {
                ParameterEntryProxy parameter = null;
                ushort index = 0;
                byte subIndex = 0;
                if (GetReferenceParameter(ref index, ref subIndex))
                {
                    if (_parameterDictionary != null)
                    {
                        parameter = _parameterDictionary.SearchParameter(index, subIndex);
                    }
                }
                return parameter;
            }
        }

        public uint SizeInBytes
        {
            get
            {
                uint ret = 0;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetSizeInBytes(ref ret);
                }
                return ret;
            }
        }

        public DataType DataType
        {
            get
            {
                DataType type = DataType.Unknown;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetDataType(ref type);
                }
                return type;
            }
        }

        /// <summary>
        /// A null manager is rejected with false and any earlier manager is kept.
        /// </summary>
        public bool InitConnectionManager(ParameterViewConnectionManagerProxy connectionManager)
        {
            bool bRetVal = false;
            if (connectionManager != null)
            {
                _connectionManager = connectionManager;
                bRetVal = true;
            }
            return bRetVal;
        }

        /// <summary>
        /// A null dictionary is rejected with false; until a dictionary is set, ReferenceParameter
        /// stays null and UpdateUnit does nothing.
        /// </summary>
        public bool InitParameterDictionary(ParameterDictionaryProxy parameterDictionary)
        {
            bool bRetVal = false;
            if (parameterDictionary != null)
            {
                _parameterDictionary = parameterDictionary;
                bRetVal = true;
            }
            return bRetVal;
        }

        /// <summary>
        /// changed is only ever set to true, never reset, so callers can pass one flag initialized
        /// to false through several calls to collect any change. Nothing happens unless both
        /// entries exist and the source's active unit can be read.
        /// </summary>
        public void UpdateUnit(ParameterEntryProxy sourceParameterEntry, ref bool changed)
        {
            double multiplier = 0.0;
            double offset = 0.0;
            string unit = string.Empty;

            // Read once so both the comparison and the format copy use the same entry.
            ParameterEntryProxy referenceParameter = ReferenceParameter;
            if (sourceParameterEntry != null && referenceParameter != null)
            {
                // Update the stand alone values of unit from the parameterdictionary values
                if (sourceParameterEntry.GetActiveUnit(ref multiplier, ref offset, ref unit))
                {
                    // IsUnitEqual also returns false when the reference's unit cannot be read, so
                    // an unreadable unit leads to a write. Example: source 2.0/0.0/"x" against
                    // reference 1.0/0.0/"x" differs in multiplier, so the reference is rewritten
                    // and changed becomes true.
                    if (!IsUnitEqual(multiplier, offset, unit, referenceParameter))
                    {
                        // update the unit of the reference parameter
                        referenceParameter.SetActiveUnit(multiplier, offset, unit);
                        changed = true;
                    }

                    // Checked separately from the reference, because this attribute's own unit can
                    // differ even when the reference already matches.
                    if (!IsUnitEqual(multiplier, offset, unit))
                    {
                        // update the unit of this attribute
                        SetActiveUnit(multiplier, offset, unit);
                        changed = true;
                    }
                    // Copied whenever the source unit was readable, even if nothing changed, and
                    // these copies never set changed. The DecimalPlaces setter writes the current
                    // format; the DefaultValueFormat setter then writes the new format with the
                    // decimal places just stored.
                    DecimalPlaces = referenceParameter.DecimalPlaces;
                    DefaultValueFormat = referenceParameter.DefaultValueFormat;
                }
            }
        }

        /// <summary>
        /// Multiplier and offset must each be within an absolute 1e-7; the unit text must match
        /// exactly and case-sensitively. Example: 1.00000005 against 1.0 differs by 5e-8 and
        /// passes, 1.0000002 does not. A null entry or an unreadable unit gives false.
        /// </summary>
        public bool IsUnitEqual(double multiplier, double offset, string unit, ParameterEntryProxy parameterEntry)
        {
            bool retVal = false;
            double currMultiplier = 0.0;
            double currOffset = 0.0;
            string currentUnit = string.Empty;

            if (parameterEntry != null)
            {
                if (parameterEntry.GetActiveUnit(ref currMultiplier, ref currOffset, ref currentUnit))
                {
                    if ((Math.Abs(currMultiplier - multiplier) < 0.0000001) &&
                         (Math.Abs(currOffset - offset) < 0.0000001))
                    {
                        retVal = (currentUnit == unit);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same test as the overload above, but against this attribute's own active unit; false
        /// when no callback is set.
        /// </summary>
        public bool IsUnitEqual(double multiplier, double offset, string unit)
        {
            bool retVal = false;
            double currMultiplier = 0.0;
            double currOffset = 0.0;
            string currentUnit = string.Empty;

            if (GetActiveUnit(ref currMultiplier, ref currOffset, ref currentUnit))
            {
                if ((Math.Abs(currMultiplier - multiplier) < 0.0000001) &&
                     (Math.Abs(currOffset - offset) < 0.0000001))
                {
                    retVal = (currentUnit == unit);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns false without a callback, leaving index and subIndex as the caller passed them;
        /// ReferenceParameter starts both at 0.
        /// </summary>
        public bool GetReferenceParameter(ref ushort index, ref byte subIndex)
        {
            bool retVal = false;

            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.GetReferenceParameter(ref index, ref subIndex);
            }

            return retVal;
        }

        /// <summary>
        /// Double form of the range; without a callback the bounds keep the caller's values and
        /// false is returned.
        /// </summary>
        public bool GetRange(ref double minValue, ref double maxValue)
        {
            bool retVal = false;

            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.GetRange(ref minValue, ref maxValue);
            }

            return retVal;
        }

        /// <summary>
        /// Integer form of the range, with the same no-callback behaviour as the double overload.
        /// </summary>
        public bool GetRange(ref Int64 minValue, ref Int64 maxValue)
        {
            bool retVal = false;

            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.GetRange(ref minValue, ref maxValue);
            }

            return retVal;
        }

        /// <summary>
        /// One of four overloads that differ only by element type; the list is passed by ref, so
        /// the callback may replace the caller's list.
        /// </summary>
        public bool GetEnumRange(ref List<string> enumRange)
        {
            bool retVal = false;

            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.GetEnumRange(ref enumRange);
            }

            return retVal;
        }

        public bool GetEnumRange(ref List<Int64> enumRange)
        {
            bool retVal = false;

            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.GetEnumRange(ref enumRange);
            }

            return retVal;
        }

        public bool GetEnumRange(ref List<UInt64> enumRange)
        {
            bool retVal = false;

            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.GetEnumRange(ref enumRange);
            }

            return retVal;
        }

        public bool GetEnumRange(ref List<double> enumRange)
        {
            bool retVal = false;

            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.GetEnumRange(ref enumRange);
            }

            return retVal;
        }

        /// <summary>
        /// Passes the requested ValueFormat to the callback along with the string value and unit
        /// slots.
        /// </summary>
        public bool GetValue(ref string value, ref string unit, ValueFormat format)
        {
            bool retVal = false;

            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.GetValue(ref value, ref unit, format);
            }

            return retVal;
        }

        /// <summary>
        /// Unlike the Value property, this overload reports success and returns the unit.
        /// </summary>
        public bool GetValue(ref double value, ref string unit)
        {
            bool retVal = false;

            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.GetValue(ref value, ref unit);
            }

            return retVal;
        }

        public bool GetValue(ref Int64 value, ref string unit)
        {
            bool retVal = false;

            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.GetValue(ref value, ref unit);
            }

            return retVal;
        }

        /// <summary>
        /// Each SetValue overload returns the callback's result, or false when no callback is set.
        /// </summary>
        public bool SetValue(Int64 value)
        {
            bool retVal = false;
            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.SetValue(value);
            }

            return retVal;
        }

        public bool SetValue(double value)
        {
            bool retVal = false;
            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.SetValue(value);
            }

            return retVal;
        }

        public bool SetValue(string value)
        {
            bool retVal = false;

            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.SetValue(value);
            }

            return retVal;
        }

        /// <summary>
        /// UpdateUnit uses this to align this attribute's unit with the source parameter.
        /// </summary>
        public bool SetActiveUnit(double multiplier, double offset, string unit)
        {
            bool retVal = false;

            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.SetActiveUnit(multiplier, offset, unit);
            }

            return retVal;
        }

        /// <summary>
        /// Used by IsUnitEqual; without a callback it returns false and leaves the three ref values
        /// unchanged.
        /// </summary>
        public bool GetActiveUnit(ref double multiplier, ref double offset, ref string unit)
        {
            bool retVal = false;

            if (_proxyCallback != null)
            {
                retVal = _proxyCallback.GetActiveUnit(ref multiplier, ref offset, ref unit);
            }

            return retVal;
        }
    }
}
