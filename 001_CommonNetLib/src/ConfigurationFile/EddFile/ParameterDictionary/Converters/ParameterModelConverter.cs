using System;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;

namespace CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Converters
{
    /// <summary>
    ///     Converter class that implements the <see cref="IParameterModel" /> interface and is used to convert parameter
    ///     values of a source parameter model.
    /// </summary>
    public class ParameterModelConverter : IParameterModel
    {
        #region fields

        /// <summary>
        /// Source model that every member delegates to; it may be null, and then each member
        /// returns its neutral fallback.
        /// </summary>
        private IParameterModel _sourceParameterModel;

        #endregion

        #region IParameterModel implementation

        #region properties

        /// <summary>
        /// Pass-through members return a neutral fallback when no source is set: empty string,
        /// zero, false or Unknown. Callers cannot tell an unset source from a real empty value.
        /// </summary>
        public string UniqueId
        {
            get
            {
                string uniqueId = string.Empty;
                if (SourceParameterModel != null)
                {
                    uniqueId = SourceParameterModel.UniqueId;
                }
                return uniqueId;
            }
        }

        public string Label
        {
            get
            {
                string label = string.Empty;

                if (SourceParameterModel != null)
                {
                    label = SourceParameterModel.Label;
                }

                return label;
            }
        }

        public ushort Index
        {
            get
            {
                ushort index = 0;

                if (SourceParameterModel != null)
                {
                    index = SourceParameterModel.Index;
                }

                return index;
            }
        }

        public byte SubIndex
        {
            get
            {
                byte subIndex = 0;

                if (SourceParameterModel != null)
                {
                    subIndex = SourceParameterModel.SubIndex;
                }

                return subIndex;
            }
        }

        /// <summary>
        /// Unknown here means either that no source is set or that the source itself reports
        /// Unknown.
        /// </summary>
        public AccessType AccessType
        {
            get
            {
                AccessType accessType = AccessType.Unknown;

                if (SourceParameterModel != null)
                {
                    accessType = SourceParameterModel.AccessType;
                }

                return accessType;
            }
        }

        public string AccessTypeLabel
        {
            get
            {
                string accessTypeLabel = string.Empty;

                if (SourceParameterModel != null)
                {
                    accessTypeLabel = SourceParameterModel.AccessTypeLabel;
                }

                return accessTypeLabel;
            }
        }

        public bool IsWritable
        {
            get
            {
                bool isWritable = false;

                if (SourceParameterModel != null)
                {
                    isWritable = SourceParameterModel.IsWritable;
                }

                return isWritable;
            }
        }

        public bool IsReadable
        {
            get
            {
                bool isReadable = false;

                if (SourceParameterModel != null)
                {
                    isReadable = SourceParameterModel.IsReadable;
                }

                return isReadable;
            }
        }

        public bool IsSupported
        {
            get
            {
                bool isSupported = false;

                if (SourceParameterModel != null)
                {
                    isSupported = SourceParameterModel.IsSupported;
                }

                return isSupported;
            }
        }

        public bool IsPersistent
        {
            get
            {
                bool isPersistent = false;

                if (SourceParameterModel != null)
                {
                    isPersistent = SourceParameterModel.IsPersistent;
                }

                return isPersistent;
            }
        }

        public bool IsVisible
        {
            get
            {
                bool isVisible = false;

                if (SourceParameterModel != null)
                {
                    isVisible = SourceParameterModel.IsVisible;
                }

                return isVisible;
            }
        }

        /// <summary>
        /// Delegates the user-level check to the source unchanged. With no source set, every user
        /// level is reported as unavailable.
        /// </summary>
        public bool IsUserLevelAvailable(string userLevel)
        {
            bool isVisible = false;

            if (SourceParameterModel != null)
            {
                isVisible = SourceParameterModel.IsUserLevelAvailable(userLevel);
            }

            return isVisible;
        }

        /// <summary>
        /// Virtual so a converter can report a different data type from its source's, for example
        /// when a conversion changes the value representation.
        /// </summary>
        public virtual DataType DataType
        {
            get
            {
                DataType dataType = DataType.Unknown;

                if (SourceParameterModel != null)
                {
                    dataType = SourceParameterModel.DataType;
                }

                return dataType;
            }
        }

        public string DataTypeLabel
        {
            get
            {
                string dataTypeLabel = string.Empty;

                if (SourceParameterModel != null)
                {
                    dataTypeLabel = SourceParameterModel.DataTypeLabel;
                }

                return dataTypeLabel;
            }
        }

        /// <summary>
        /// Size values are passed through unconverted, so they describe the source's storage even
        /// when a derived converter changes the value's type or scale.
        /// </summary>
        public uint SizeInBytes
        {
            get
            {
                uint sizeInBytes = 0;

                if (SourceParameterModel != null)
                {
                    sizeInBytes = SourceParameterModel.SizeInBytes;
                }

                return sizeInBytes;
            }
        }

        public uint SizeInBits
        {
            get
            {
                uint sizeInBits = 0;

                if (SourceParameterModel != null)
                {
                    sizeInBits = SourceParameterModel.SizeInBits;
                }

                return sizeInBits;
            }
        }

        public string BitInfo
        {
            get
            {
                string bitInfo = string.Empty;

                if (SourceParameterModel != null)
                {
                    bitInfo = SourceParameterModel.BitInfo;
                }

                return bitInfo;
            }
        }

        #region range

        #region write range

        /// <summary>
        /// Two-stage read: the source must first report a range, then the converter hook must
        /// accept it. If either step fails, false is returned and minValue and maxValue may already
        /// hold the source's unconverted values.
        /// </summary>
        public bool GetRange<T>(ref T minValue, ref T maxValue)
        {
            bool success = false;
            // The && short-circuits, so the conversion hook never runs when there is no source or
            // the source has no range.
            if ((SourceParameterModel != null) && SourceParameterModel.GetRange(ref minValue, ref maxValue))
            {
                // Only string, long, ulong and double are dispatched to a hook. Any other T gives
                // false even when the source supplied a range.
                success = ConvertRange(ref minValue, ref maxValue);
            }
            return success;
        }

        /// <summary>
        /// Same two-stage read as the overload above. The messages come from the source first and
        /// can then be rewritten by the hook, for example to express a limit in the converted unit.
        /// </summary>
        public bool GetRange<T>(ref T minValue, ref T maxValue, ref string minMessage, ref string maxMessage)
        {
            bool success = false;
            if ((SourceParameterModel != null) &&
                SourceParameterModel.GetRange(ref minValue, ref maxValue, ref minMessage, ref maxMessage))
            {
                success = ConvertRange(ref minValue, ref maxValue, ref minMessage, ref maxMessage);
            }
            return success;
        }

        #endregion

        #region enum

        /// <summary>
        /// Virtual so a derived converter can replace the whole enum lookup instead of only
        /// post-processing the source's list.
        /// </summary>
        public virtual bool GetEnumRange<T>(ref List<T> enumRange)
        {
            bool success = false;
            // The list is passed by ref, so the source may replace the caller's list instance
            // before the hook sees it.
            if ((SourceParameterModel != null) && SourceParameterModel.GetEnumRange(ref enumRange))
            {
                success = ConvertEnumRange(ref enumRange);
            }
            return success;
        }

        #endregion

        #endregion

        #region value

        /// <summary>
        /// The source's format goes through a hook that can be overridden. By default the source's
        /// value is returned as is.
        /// </summary>
        public ValueFormat DefaultValueFormat
        {
            get
            {
                ValueFormat defaultValueFormat = ValueFormat.Unknown;
                if (SourceParameterModel != null)
                {
                    defaultValueFormat = ConvertDefaultValueFormat(SourceParameterModel.DefaultValueFormat);
                }
                return defaultValueFormat;
            }
        }

        /// <summary>
        /// With no source set, zero decimal places are reported, not a converted default.
        /// </summary>
        public uint DecimalPlaces
        {
            get
            {
                uint decimalPlaces = 0;
                if (SourceParameterModel != null)
                {
                    decimalPlaces = ConvertDecimalPlaces(SourceParameterModel.DecimalPlaces);
                }
                return decimalPlaces;
            }
        }

        #region get

        /// <summary>
        /// Read path: the source produces the value and the converter then transforms it. Reversing
        /// this order would apply the conversion to stale caller input.
        /// </summary>
        public bool GetValue(ref byte[] value)
        {
            bool success = false;
            if ((SourceParameterModel != null) && SourceParameterModel.GetValue(ref value))
            {
                success = ConvertSourceValue(ref value);
            }
            return success;
        }

        /// <summary>
        /// The format is passed to both the source and the hook unchanged, so both must interpret
        /// it the same way.
        /// </summary>
        public bool GetValue(ref string value, ref string unit, ValueFormat format)
        {
            bool success = false;
            if ((SourceParameterModel != null) && SourceParameterModel.GetValue(ref value, ref unit, format))
            {
                success = ConvertSourceValue(ref value, ref unit, format);
            }
            return success;
        }

        /// <summary>
        /// Only double, long and ulong reach a hook. For string or any other T this returns false
        /// even after the source has already written value and unit.
        /// </summary>
        public bool GetValue<T>(ref T value, ref string unit)
        {
            bool success = false;
            if ((SourceParameterModel != null) && SourceParameterModel.GetValue(ref value, ref unit))
            {
                success = ConvertSourceValue(ref value, ref unit);
            }
            return success;
        }

        #endregion

        #region set

        /// <summary>
        /// Write path runs in reverse order: the value is converted to the source's representation
        /// first and only then written. A failed conversion leaves the source untouched.
        /// </summary>
        public virtual bool SetValue(string value)
        {
            bool success = false;
            // With no source set, ConvertTargetValue is never called because of the short-circuit.
            if ((SourceParameterModel != null) && ConvertTargetValue(ref value))
            {
                success = SourceParameterModel.SetValue(value);
            }
            return success;
        }

        /// <summary>
        /// Only double, long and ulong can be written through this overload. Any other T fails
        /// before the source is touched.
        /// </summary>
        public bool SetValue<T>(T value)
        {
            bool success = false;
            if ((SourceParameterModel != null) && ConvertTargetValue(ref value))
            {
                success = SourceParameterModel.SetValue(value);
            }
            return success;
        }

        #endregion

        #region description

        /// <summary>
        /// The value is converted to the source's representation before the lookup, because the
        /// source's descriptions are keyed by its own values. The description hook then receives
        /// the converted value, not the caller's.
        /// </summary>
        public bool GetValueDescription(string value, ref string description)
        {
            bool success = false;
            if ((SourceParameterModel != null) && ConvertTargetValue(ref value) &&
                SourceParameterModel.GetValueDescription(value, ref description))
            {
                success = ConvertValueDescription(value, ref description);
            }
            return success;
        }

        /// <summary>
        /// Generic form. As with SetValue&lt;T&gt;, only double, long and ulong pass
        /// ConvertTargetValue, so other types never reach the source.
        /// </summary>
        public bool GetValueDescription<T>(T value, ref string description)
        {
            bool success = false;
            if ((SourceParameterModel != null) && ConvertTargetValue(ref value) &&
                SourceParameterModel.GetValueDescription(value, ref description))
            {
                success = ConvertValueDescription(value, ref description);
            }
            return success;
        }

        #endregion

        #endregion

        #region default value

        /// <summary>
        /// Default value is read from the source and then converted like a live value, but through
        /// its own ConvertDefaultValue hooks. A derived converter must override both families to
        /// stay consistent.
        /// </summary>
        public bool GetDefaultValue(ref string value, ref string unit, ValueFormat format)
        {
            bool success = false;
            if ((SourceParameterModel != null) && SourceParameterModel.GetDefaultValue(ref value, ref unit, format))
            {
                success = ConvertDefaultValue(ref value, ref unit, format);
            }
            return success;
        }

        /// <summary>
        /// Only double, long and ulong are converted. Any other T returns false after the source
        /// has already filled value and unit.
        /// </summary>
        public bool GetDefaultValue<T>(ref T value, ref string unit)
        {
            bool success = false;
            if ((SourceParameterModel != null) && SourceParameterModel.GetDefaultValue(ref value, ref unit))
            {
                success = ConvertDefaultValue(ref value, ref unit);
            }
            return success;
        }

        /// <summary>
        /// No conversion is involved: the source resets itself to its own default. Any resulting
        /// notification reaches listeners through the forwarded Changed event.
        /// </summary>
        public bool SetDefaultValue()
        {
            bool success = false;
            if (SourceParameterModel != null)
            {
                success = SourceParameterModel.SetDefaultValue();
            }
            return success;
        }

        #endregion

        #region raw

        /// <summary>
        /// Raw values bypass every conversion hook and always return the source's representation.
        /// </summary>
        public bool GetRawValue<T>(ref T value)
        {
            bool success = false;
            if (SourceParameterModel != null)
            {
                success = SourceParameterModel.GetRawValue(ref value);
            }
            return success;
        }

        #endregion

        #endregion

        #region events

        /// <summary>
        /// Raised with this converter as the payload, not the source, so listeners see converted
        /// values when they read back.
        /// </summary>
        public event EventHandler<GenericEventArgs<IParameterModel>> Changed;
        public event EventHandler<GenericEventArgs<IParameterModel>> RangeChanged;

        #endregion

        #endregion

        #region IParameterSpinner implementation

        /// <summary>
        /// Spinner settings are passed through unconverted. Factor and Delta therefore refer to the
        /// source's scale, and the result is null when no source is set.
        /// </summary>
        public ParameterSpinnerMode SpinnerMode
        {
            get
            {
                ParameterSpinnerMode spinnerMode = null;
                if (SourceParameterModel != null)
                {
                    spinnerMode = SourceParameterModel.SpinnerMode;
                }
                return spinnerMode;
            }
        }

        #endregion

        #region IParameterStructVariableEnum implementation

        /// <summary>
        /// Always returns false, whatever the arguments, and leaves uniqueId untouched.
        /// </summary>
        public bool GetEnumVariableUniqueId(string structVariableUniqueId, int index, ref string uniqueId)
        {
            return false;
        }

        #endregion

        #region IParameterTooltip implementation

        /// <summary>
        ///     Get the tooltip text. Returns always <see cref="string.Empty" /> here.
        /// </summary>
        public string TooltipText
        {
            get { return string.Empty; }
        }

        #endregion

        #region properties

        /// <summary>
        ///     The source parameter model the converter bases on. <b>May be null!</b>
        /// </summary>
        public IParameterModel SourceParameterModel
        {
            // Reading is protected so only derived converters can reach the wrapped model
            // directly. Public callers must go through the conversion hooks.
            protected get { return _sourceParameterModel; }
            set
            {
                // Unsubscribing from the old source before replacing it keeps the old model from
                // holding this converter alive and from raising duplicate notifications through
                // it.
                ResetEventHandlers();
                _sourceParameterModel = value;
                // Subscribe only after the field is assigned, so the handlers are attached to the
                // new source. Assigning the same instance again still unsubscribes first, so it
                // never ends up subscribed twice.
                InitEventHandlers();
                // Runs last so that derived initialisation can already read the new source and
                // rely on its events being wired.
                InitConversion();
            }
        }

        #endregion

        #region methods

        #region init/reset

        /// <summary>
        ///     Initialize the conversion. Typically called after the <see cref="SourceParameterModel" /> has changed.
        ///     Cascaded implementations may do further steps for initializing.
        /// </summary>
        protected virtual void InitConversion()
        {
        }

        /// <summary>
        ///     Initialize the event handlers.
        /// </summary>
        private void InitEventHandlers()
        {
            // A null source is allowed; then nothing is subscribed and all members fall back to
            // their neutral values.
            if (_sourceParameterModel != null)
            {
                _sourceParameterModel.Changed += OnSourceChanged;
                _sourceParameterModel.RangeChanged += OnSourceRangeChanged;
            }
        }

        /// <summary>
        ///     Reset the event handlers.
        /// </summary>
        private void ResetEventHandlers()
        {
            if (_sourceParameterModel != null)
            {
                _sourceParameterModel.Changed -= OnSourceChanged;
                _sourceParameterModel.RangeChanged -= OnSourceRangeChanged;
            }
        }

        #endregion

        #region events

        /// <summary>
        ///     Raise event when changed.
        /// </summary>
        protected virtual void OnRaiseChangedEvent()
        {
            // The null check guards against raising with no subscribers. In C# 4 the event field
            // is read twice here, so an unsubscribe between the check and the call is not covered.
            if (Changed != null)
            {
                Changed(this, new GenericEventArgs<IParameterModel>(this));
            }
        }

        /// <summary>
        ///     Raise event when range changed.
        /// </summary>
        protected virtual void OnRaiseRangeChangedEvent()
        {
            if (RangeChanged != null)
            {
                RangeChanged(this, new GenericEventArgs<IParameterModel>(this));
            }
        }

        #endregion

        #region event handler

        /// <summary>
        ///     The event handler is called if the source model's Changed event has raised.
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="args">the args the event contains</param>
        private void OnSourceChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            OnRaiseChangedEvent();
        }

        /// <summary>
        ///     The event handler is called if the source model's RangeChanged event has raised.
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="args">the args the event contains</param>
        private void OnSourceRangeChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            OnRaiseRangeChangedEvent();
        }

        #endregion

        #region conversion: range

        /// <summary>
        ///     Convert the range values.
        ///     The ranges are read from the source parameter model. The returned bool represents the presence
        ///     of range values. May be false if the source parameter
        ///     model has no available range.
        ///     This method is <see langword="virtual" />, cascaded implementations may override.
        /// </summary>
        /// <param name="minValue">the minimum value of the range</param>
        /// <param name="maxValue">the maximum value of the range</param>
        /// <returns><see langword="true" /> if range values are availalbe, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertRange(ref string minValue, ref string maxValue)
        {
            // Default conversion hooks are identity functions that return true, so a plain
            // ParameterModelConverter behaves exactly like its source. Returning false from an
            // override makes the public getter report failure.
            return true;
        }

        /// <summary>
        ///     Convert the range values.
        ///     The ranges are read from the source parameter model. The returned bool represents the presence
        ///     of range values. May be false if the source parameter
        ///     model has no available range.
        ///     This method is <see langword="virtual" />, cascaded implementations may override.
        /// </summary>
        /// <param name="minValue">the minimum value of the range</param>
        /// <param name="maxValue">the maximum value of the range</param>
        /// <returns><see langword="true" /> if range values are availalbe, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertRange(ref long minValue, ref long maxValue)
        {
            return true;
        }

        /// <summary>
        ///     Convert the range values.
        ///     The ranges are read from the source parameter model. The returned bool represents the presence
        ///     of range values. May be false if the source parameter
        ///     model has no available range.
        ///     This method is <see langword="virtual" />, cascaded implementations may override.
        /// </summary>
        /// <param name="minValue">the minimum value of the range</param>
        /// <param name="maxValue">the maximum value of the range</param>
        /// <returns><see langword="true" /> if range values are availalbe, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertRange(ref ulong minValue, ref ulong maxValue)
        {
            return true;
        }

        /// <summary>
        ///     Convert the range values.
        ///     The ranges are read from the source parameter model. The returned bool represents the presence
        ///     of range values. May be false if the source parameter
        ///     model has no available range.
        ///     This method is <see langword="virtual" />, cascaded implementations may override.
        /// </summary>
        /// <param name="minValue">the minimum value of the range</param>
        /// <param name="maxValue">the maximum value of the range</param>
        /// <returns><see langword="true" /> if range values are availalbe, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertRange(ref double minValue, ref double maxValue)
        {
            return true;
        }

        /// <summary>
        ///     Convert the range values.
        ///     The ranges are read from the source parameter model. The returned bool represents the presence
        ///     of range values. May be false if the source parameter
        ///     model has no available range.
        ///     This method is <see langword="virtual" />, cascaded implementations may override.
        /// </summary>
        /// <param name="minValue">the minimum value of the range</param>
        /// <param name="maxValue">the maximum value of the range</param>
        /// <param name="minMessage">the error message corresponding to the minimum value</param>
        /// <param name="maxMessage">the error message corresponding to the maximum value</param>
        /// <returns><see langword="true" /> if range values are availalbe, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertRange(ref string minValue, ref string maxValue, ref string minMessage,
                                            ref string maxMessage)
        {
            return true;
        }

        /// <summary>
        ///     Convert the range values.
        ///     The ranges are read from the source parameter model. The returned bool represents the presence
        ///     of range values. May be false if the source parameter
        ///     model has no available range.
        ///     This method is <see langword="virtual" />, cascaded implementations may override.
        /// </summary>
        /// <param name="minValue">the minimum value of the range</param>
        /// <param name="maxValue">the maximum value of the range</param>
        /// <param name="minMessage">the error message corresponding to the minimum value</param>
        /// <param name="maxMessage">the error message corresponding to the maximum value</param>
        /// <returns><see langword="true" /> if range values are availalbe, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertRange(ref long minValue, ref long maxValue, ref string minMessage,
                                            ref string maxMessage)
        {
            return true;
        }

        /// <summary>
        ///     Convert the range values.
        ///     The ranges are read from the source parameter model. The returned bool represents the presence
        ///     of range values. May be false if the source parameter
        ///     model has no available range.
        ///     This method is <see langword="virtual" />, cascaded implementations may override.
        /// </summary>
        /// <param name="minValue">the minimum value of the range</param>
        /// <param name="maxValue">the maximum value of the range</param>
        /// <param name="minMessage">the error message corresponding to the minimum value</param>
        /// <param name="maxMessage">the error message corresponding to the maximum value</param>
        /// <returns><see langword="true" /> if range values are availalbe, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertRange(ref ulong minValue, ref ulong maxValue, ref string minMessage,
                                            ref string maxMessage)
        {
            return true;
        }

        /// <summary>
        ///     Convert the range values.
        ///     The ranges are read from the source parameter model. The returned bool represents the presence
        ///     of range values. May be false if the source parameter
        ///     model has no available range.
        ///     This method is <see langword="virtual" />, cascaded implementations may override.
        /// </summary>
        /// <param name="minValue">the minimum value of the range</param>
        /// <param name="maxValue">the maximum value of the range</param>
        /// <param name="minMessage">the error message corresponding to the minimum value</param>
        /// <param name="maxMessage">the error message corresponding to the maximum value</param>
        /// <returns><see langword="true" /> if range values are availalbe, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertRange(ref double minValue, ref double maxValue, ref string minMessage,
                                            ref string maxMessage)
        {
            return true;
        }

        /// <summary>
        ///     Convert the enum range values.
        ///     The enum range is read from the source parameter model. The returned bool represents the presence
        ///     of enum range values. May be false if the source
        ///     parameter model has no enum range.
        ///     This method is <see langword="virtual" />, cascaded implementations may override.
        /// </summary>
        /// <param name="enumRange">the enum range</param>
        /// <returns><see langword="true" /> if enum range is availalbe, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertEnumRange(ref List<string> enumRange)
        {
            return true;
        }

        /// <summary>
        ///     Convert the enum range values.
        ///     The enum range is read from the source parameter model. The returned bool represents the presence
        ///     of enum range values. May be false if the source
        ///     parameter model has no enum range.
        ///     This method is <see langword="virtual" />, cascaded implementations may override.
        /// </summary>
        /// <param name="enumRange">the enum range</param>
        /// <returns><see langword="true" /> if enum range is availalbe, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertEnumRange(ref List<long> enumRange)
        {
            return true;
        }

        /// <summary>
        ///     Convert the enum range values.
        ///     The enum range is read from the source parameter model. The returned bool represents the presence
        ///     of enum range values. May be false if the source
        ///     parameter model has no enum range.
        ///     This method is <see langword="virtual" />, cascaded implementations may override.
        /// </summary>
        /// <param name="enumRange">the enum range</param>
        /// <returns><see langword="true" /> if enum range is availalbe, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertEnumRange(ref List<ulong> enumRange)
        {
            return true;
        }

        /// <summary>
        ///     Convert the enum range values.
        ///     The enum range is read from the source parameter model. The returned bool represents the presence
        ///     of enum range values. May be false if the source
        ///     parameter model has no enum range.
        ///     This method is <see langword="virtual" />, cascaded implementations may override.
        /// </summary>
        /// <param name="enumRange">the enum range</param>
        /// <returns><see langword="true" /> if enum range is availalbe, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertEnumRange(ref List<double> enumRange)
        {
            return true;
        }

        #endregion

        #region conversion: generic range

        /// <summary>
        /// Dispatches a generic T to the typed virtual hook by comparing typeof(T). The casts
        /// through object box and unbox; they cannot fail because T has already been matched
        /// exactly. If the hook fails, the ref arguments are left unchanged; any other T returns
        /// false.
        /// </summary>
        private bool ConvertRange<T>(ref T minValue, ref T maxValue)
        {
            bool success = false;
            if (typeof(T) == typeof(string))
            {
                // For a string T the values may be null, and they are passed to the hook as null.
                string minValueConvert = (string)(object)minValue;
                string maxValueConvert = (string)(object)maxValue;
                if (ConvertRange(ref minValueConvert, ref maxValueConvert))
                {
                    minValue = (T)(object)minValueConvert;
                    maxValue = (T)(object)maxValueConvert;
                    success = true;
                }
            }
            else if (typeof(T) == typeof(long))
            {
                long minValueConvert = (long)(object)minValue;
                long maxValueConvert = (long)(object)maxValue;
                if (ConvertRange(ref minValueConvert, ref maxValueConvert))
                {
                    minValue = (T)(object)minValueConvert;
                    maxValue = (T)(object)maxValueConvert;
                    success = true;
                }
            }
            else if (typeof(T) == typeof(ulong))
            {
                ulong minValueConvert = (ulong)(object)minValue;
                ulong maxValueConvert = (ulong)(object)maxValue;
                if (ConvertRange(ref minValueConvert, ref maxValueConvert))
                {
                    minValue = (T)(object)minValueConvert;
                    maxValue = (T)(object)maxValueConvert;
                    success = true;
                }
            }
            else if (typeof(T) == typeof(double))
            {
                double minValueConvert = (double)(object)minValue;
                double maxValueConvert = (double)(object)maxValue;
                if (ConvertRange(ref minValueConvert, ref maxValueConvert))
                {
                    minValue = (T)(object)minValueConvert;
                    maxValue = (T)(object)maxValueConvert;
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Same dispatch as above. The messages go straight through by ref, so a hook can change
        /// them even when it returns false.
        /// </summary>
        private bool ConvertRange<T>(ref T minValue, ref T maxValue, ref string minMessage, ref string maxMessage)
        {
            bool success = false;
            if (typeof(T) == typeof(string))
            {
                string minValueConvert = (string)(object)minValue;
                string maxValueConvert = (string)(object)maxValue;
                if (ConvertRange(ref minValueConvert, ref maxValueConvert, ref minMessage, ref maxMessage))
                {
                    minValue = (T)(object)minValueConvert;
                    maxValue = (T)(object)maxValueConvert;
                    success = true;
                }
            }
            else if (typeof(T) == typeof(long))
            {
                long minValueConvert = (long)(object)minValue;
                long maxValueConvert = (long)(object)maxValue;
                if (ConvertRange(ref minValueConvert, ref maxValueConvert, ref minMessage, ref maxMessage))
                {
                    minValue = (T)(object)minValueConvert;
                    maxValue = (T)(object)maxValueConvert;
                    success = true;
                }
            }
            else if (typeof(T) == typeof(ulong))
            {
                ulong minValueConvert = (ulong)(object)minValue;
                ulong maxValueConvert = (ulong)(object)maxValue;
                if (ConvertRange(ref minValueConvert, ref maxValueConvert, ref minMessage, ref maxMessage))
                {
                    minValue = (T)(object)minValueConvert;
                    maxValue = (T)(object)maxValueConvert;
                    success = true;
                }
            }
            else if (typeof(T) == typeof(double))
            {
                double minValueConvert = (double)(object)minValue;
                double maxValueConvert = (double)(object)maxValue;
                if (ConvertRange(ref minValueConvert, ref maxValueConvert, ref minMessage, ref maxMessage))
                {
                    minValue = (T)(object)minValueConvert;
                    maxValue = (T)(object)maxValueConvert;
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// A list of T is the same object as the typed list once T has been matched, so the cast
        /// only changes the static type. A hook that edits the list in place changes the caller's
        /// list even on failure.
        /// </summary>
        private bool ConvertEnumRange<T>(ref List<T> enumRange)
        {
            bool success = false;
            if (typeof(T) == typeof(string))
            {
                List<string> enumRangeConvert = (List<string>)(object)enumRange;
                if (ConvertEnumRange(ref enumRangeConvert))
                {
                    enumRange = (List<T>)(object)enumRangeConvert;
                    success = true;
                }
            }
            else if (typeof(T) == typeof(long))
            {
                List<long> enumRangeConvert = (List<long>)(object)enumRange;
                if (ConvertEnumRange(ref enumRangeConvert))
                {
                    enumRange = (List<T>)(object)enumRangeConvert;
                    success = true;
                }
            }
            else if (typeof(T) == typeof(ulong))
            {
                List<ulong> enumRangeConvert = (List<ulong>)(object)enumRange;
                if (ConvertEnumRange(ref enumRangeConvert))
                {
                    enumRange = (List<T>)(object)enumRangeConvert;
                    success = true;
                }
            }
            else if (typeof(T) == typeof(double))
            {
                List<double> enumRangeConvert = (List<double>)(object)enumRange;
                if (ConvertEnumRange(ref enumRangeConvert))
                {
                    enumRange = (List<T>)(object)enumRangeConvert;
                    success = true;
                }
            }
            return success;
        }

        #endregion

        #region conversion: default value format

        /// <summary>
        ///     Convert the default value format. The value format is read from the source parameter model.
        /// </summary>
        /// <param name="defaultValueFormat">the default value format</param>
        /// <returns>the converted default value format</returns>
        protected virtual ValueFormat ConvertDefaultValueFormat(ValueFormat defaultValueFormat)
        {
            return defaultValueFormat;
        }

        #endregion

        #region conversion: default decimal places

        /// <summary>
        ///     Convert the decimal places. The decimal places are read from the source parameter model.
        /// </summary>
        /// <param name="decimalPlaces">the decimal places</param>
        /// <returns>the converted decimal places</returns>
        protected virtual uint ConvertDecimalPlaces(uint decimalPlaces)
        {
            return decimalPlaces;
        }

        #endregion

        #region conversion: get value

        /// <summary>
        ///     Convert a value. It is read from the source parameter model.
        /// </summary>
        /// <param name="value">the value as byte array</param>
        /// <returns><see langword="true" /> if conversion is successful, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertSourceValue(ref byte[] value)
        {
            // Returning false from any ConvertSourceValue override turns a successful source read
            // into a failed GetValue for the caller.
            return true;
        }

        /// <summary>
        ///     Convert a value. It is read from the converter's source parameter model.
        /// </summary>
        /// <param name="value">the value</param>
        /// <param name="unit">the unit to which the value belongs</param>
        /// <param name="format">the format to which the value conforms</param>
        /// <returns><see langword="true" /> if conversion is successful, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertSourceValue(ref string value, ref string unit, ValueFormat format)
        {
            return true;
        }

        /// <summary>
        ///     Convert a value. It is read from the converter's source parameter model.
        /// </summary>
        /// <param name="value">the value</param>
        /// <param name="unit">the unit to which the value belongs</param>
        /// <returns><see langword="true" /> if conversion is successful, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertSourceValue(ref double value, ref string unit)
        {
            return true;
        }

        /// <summary>
        ///     Convert a value. It is read from the converter's source parameter model.
        /// </summary>
        /// <param name="value">the value</param>
        /// <param name="unit">the unit to which the value belongs</param>
        /// <returns><see langword="true" /> if conversion is successful, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertSourceValue(ref long value, ref string unit)
        {
            return true;
        }

        /// <summary>
        ///     Convert a value. It is read from the converter's source parameter model.
        /// </summary>
        /// <param name="value">the value</param>
        /// <param name="unit">the unit to which the value belongs</param>
        /// <returns><see langword="true" /> if conversion is successful, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertSourceValue(ref ulong value, ref string unit)
        {
            return true;
        }

        #endregion

        #region conversion set value

        /// <summary>
        ///     Convert a value. It is set to the source parameter model.
        /// </summary>
        /// <param name="value">the value to convert</param>
        /// <returns><see langword="true" /> if conversion is successful, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertTargetValue(ref string value)
        {
            // Target hooks map from the converter's representation back to the source's. For
            // example, a converter that displays a value ×10 would divide by 10 here, turning 25.0
            // into 2.5 before SetValue.
            return true;
        }

        /// <summary>
        ///     Convert a value. It is set to the source parameter model.
        /// </summary>
        /// <param name="value">the value to convert</param>
        /// <returns><see langword="true" /> if conversion is successful, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertTargetValue(ref double value)
        {
            return true;
        }

        /// <summary>
        ///     Convert a value. It is set to the source parameter model.
        /// </summary>
        /// <param name="value">the value to convert</param>
        /// <returns><see langword="true" /> if conversion is successful, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertTargetValue(ref long value)
        {
            return true;
        }

        /// <summary>
        ///     Convert a value. It is set to the source parameter model.
        /// </summary>
        /// <param name="value">the value to convert</param>
        /// <returns><see langword="true" /> if conversion is successful, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertTargetValue(ref ulong value)
        {
            return true;
        }

        #endregion

        #region conversion: generic get value

        /// <summary>
        /// Unlike the range dispatchers, there is no string branch here. String values go through
        /// the separate non-generic overload.
        /// </summary>
        private bool ConvertSourceValue<T>(ref T value, ref string unit)
        {
            bool success = false;

            if (typeof(T) == typeof(double))
            {
                double valueConvert = (double)(object)value;
                if (ConvertSourceValue(ref valueConvert, ref unit))
                {
                    value = (T)(object)valueConvert;
                    success = true;
                }
            }
            else if (typeof(T) == typeof(long))
            {
                long valueConvert = (long)(object)value;
                if (ConvertSourceValue(ref valueConvert, ref unit))
                {
                    value = (T)(object)valueConvert;
                    success = true;
                }
            }
            else if (typeof(T) == typeof(ulong))
            {
                ulong valueConvert = (ulong)(object)value;
                if (ConvertSourceValue(ref valueConvert, ref unit))
                {
                    value = (T)(object)valueConvert;
                    success = true;
                }
            }
            return success;
        }

        #endregion

        #region conversion: generic set value

        /// <summary>
        /// Any T other than double, long or ulong returns false, which blocks the write or
        /// description lookup that depends on it.
        /// </summary>
        private bool ConvertTargetValue<T>(ref T value)
        {
            bool success = false;

            if (typeof(T) == typeof(double))
            {
                double valueConvert = (double)(object)value;
                if (ConvertTargetValue(ref valueConvert))
                {
                    value = (T)(object)valueConvert;
                    success = true;
                }
            }
            else if (typeof(T) == typeof(long))
            {
                long valueConvert = (long)(object)value;
                if (ConvertTargetValue(ref valueConvert))
                {
                    value = (T)(object)valueConvert;
                    success = true;
                }
            }
            else if (typeof(T) == typeof(ulong))
            {
                ulong valueConvert = (ulong)(object)value;
                if (ConvertTargetValue(ref valueConvert))
                {
                    value = (T)(object)valueConvert;
                    success = true;
                }
            }
            return success;
        }

        #endregion

        #region conversion: value description range

        /// <summary>
        ///     Convert the description of a value.
        /// </summary>
        /// <param name="value">the value whose description must be retrieved</param>
        /// <param name="description">the description (passed by reference)</param>
        /// <returns><see langword="true" /> if conversion is successful, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertValueDescription(string value, ref string description)
        {
            return true;
        }

        /// <summary>
        ///     Convert the description of a value.
        /// </summary>
        /// <typeparam name="T">the type of the value</typeparam>
        /// <param name="value">the value whose description must be retrieved</param>
        /// <param name="description">the description (passed by reference)</param>
        /// <returns><see langword="true" /> if conversion is successful, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertValueDescription<T>(T value, ref string description)
        {
            return true;
        }

        #endregion

        #region conversion: default value

        /// <summary>
        ///     Convert the unit and format of the default value. The default value itself is also converted.
        /// </summary>
        /// <param name="value">the value</param>
        /// <param name="unit">the unit to which the value belongs</param>
        /// <param name="format">the format to which the value conforms</param>
        /// <returns><see langword="true" /> if conversion is successful, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertDefaultValue(ref string value, ref string unit, ValueFormat format)
        {
            return true;
        }

        /// <summary>
        ///     Convert a default value. It is read from the converter's source parameter model. Returns always true here;
        ///     cascaded implementations may override.
        /// </summary>
        /// <param name="value">the value</param>
        /// <param name="unit">the unit to which the value belongs</param>
        /// <returns><see langword="true" /> if conversion is successful, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertDefaultValue(ref double value, ref string unit)
        {
            return true;
        }

        /// <summary>
        ///     Convert a default value. It is read from the converter's source parameter model. Returns always true here;
        ///     cascaded implementations may override.
        /// </summary>
        /// <param name="value">the value</param>
        /// <param name="unit">the unit to which the value belongs</param>
        /// <returns><see langword="true" /> if conversion is successful, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertDefaultValue(ref long value, ref string unit)
        {
            return true;
        }

        /// <summary>
        ///     Convert a default value. It is read from the converter's source parameter model. Returns always true here;
        ///     cascaded implementations may override.
        /// </summary>
        /// <param name="value">the value</param>
        /// <param name="unit">the unit to which the value belongs</param>
        /// <returns><see langword="true" /> if conversion is successful, <see langword="false" /> otherwise</returns>
        protected virtual bool ConvertDefaultValue(ref ulong value, ref string unit)
        {
            return true;
        }

        /// <summary>
        /// Mirrors ConvertSourceValue&lt;T&gt; but calls the default-value hooks, so a derived
        /// converter can treat defaults differently from live values.
        /// </summary>
        private bool ConvertDefaultValue<T>(ref T value, ref string unit)
        {
            bool success = false;

            if (typeof(T) == typeof(double))
            {
                double valueConvert = (double)(object)value;
                if (ConvertDefaultValue(ref valueConvert, ref unit))
                {
                    value = (T)(object)valueConvert;
                    success = true;
                }
            }
            else if (typeof(T) == typeof(long))
            {
                long valueConvert = (long)(object)value;
                if (ConvertDefaultValue(ref valueConvert, ref unit))
                {
                    value = (T)(object)valueConvert;
                    success = true;
                }
            }
            else if (typeof(T) == typeof(ulong))
            {
                ulong valueConvert = (ulong)(object)value;
                if (ConvertDefaultValue(ref valueConvert, ref unit))
                {
                    value = (T)(object)valueConvert;
                    success = true;
                }
            }
            return success;
        }

        #endregion

        #endregion
    }
}
