/*
 * Adapts one value of the recorder's sampling proxy to the IParameterModel interface used by the
 * parameter editors; the constructor argument picks total time, sampling period or maximum sample
 * count. The value is cached both as a double and as a rounded long. GetValue rereads it from the
 * proxy, while SetValue updates the cache, writes it back and may raise Changed. The constructor
 * subscribes to the proxy's change event for its type, so changes made elsewhere also arrive
 * through Changed. Most other interface members return fixed values or report failure.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Sampling;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Sampling
{
    public sealed class SamplingParameterModel : IParameterModel, IParameterRounding
    {
        /// <summary>
        /// Raised after SetValue changes and writes the value, and whenever the proxy reports a
        /// change for this model's type.
        /// </summary>
        public event EventHandler<GenericEventArgs<IParameterModel>> Changed;
        /// <summary>
        /// Raised only through the public OnRangeChanged; nothing in this class calls that method.
        /// </summary>
        public event EventHandler<GenericEventArgs<IParameterModel>> RangeChanged;

        private readonly SamplingParameterType _type;
        private readonly DataRecorderSamplingProxy _sampling;

        /// <summary>
        /// Unit text supplied by the proxy; it is empty for the sample count.
        /// </summary>
        private string _unit = string.Empty;
        /// <summary>
        /// _intValue and _doubleValue hold the same value in two forms: the long is the double
        /// rounded to a whole number, and the double is the long widened.
        /// </summary>
        private long _intValue;
        private double _doubleValue;
        /// <summary>
        /// Decimal places and rounding increment are filled in by the proxy's time and period
        /// getters; the sample count never sets them.
        /// </summary>
        private uint _decimalPlaces;
        private double _roundingIncrement;

        public SamplingParameterModel(SamplingParameterType type, DataRecorderSamplingProxy sampling)
        {
            _type = type;
            _sampling = sampling;
            // The subscription is made before the first read, and the read's result is ignored
            // here, so a failed read leaves the cache at zero with an empty unit.
            InitEventHandlers();
            ReadValue();
        }

        public string UniqueId { get; private set; }

        public string Label { get; private set; }

        public ushort Index { get; private set; }

        public byte SubIndex { get; private set; }

        public AccessType AccessType { get; private set; }

        public string AccessTypeLabel { get; private set; }

        public bool IsReadable
        {
            get { return true; }
        }

        /// <summary>
        /// Only the sampling period reports itself as writable; total time and sample count are
        /// not.
        /// </summary>
        public bool IsWritable
        {
            get
            {
                bool isWritable = false;
                switch (_type)
                {
                    case SamplingParameterType.SamplingPeriod:
                        isWritable = true;
                        break;
                    case SamplingParameterType.TotalTime:
                    case SamplingParameterType.MaxNbOfSamples:
                    default:
                        break;
                }
                return isWritable;
            }
        }

        public uint SizeInBits { get; private set; }

        public bool IsSupported
        {
            get { return true; }
        }

        public bool IsPersistent { get; private set; }

        public bool IsVisible
        {
            get { return true; }
        }

        public string DataTypeLabel { get; private set; }

        public uint SizeInBytes { get; private set; }

        public string BitInfo { get; private set; }

        public ParameterSpinnerMode SpinnerMode
        {
            get { return null; }
        }

        public DataType DataType
        {
            get
            {
                // Float is the fallback; only the sample count is an Int32.
                DataType dataType = DataType.Float;
                switch (_type)
                {
                    case SamplingParameterType.TotalTime:
                        dataType = DataType.Float;
                        break;
                    case SamplingParameterType.SamplingPeriod:
                        dataType = DataType.Float;
                        break;
                    case SamplingParameterType.MaxNbOfSamples:
                        dataType = DataType.Int32;
                        break;
                }
                return dataType;
            }
        }

        public uint DecimalPlaces
        {
            get
            {
                // The sample count always reports zero places and also overwrites the cached
                // field; time and period report whatever the last proxy read returned.
                if (_type == SamplingParameterType.MaxNbOfSamples)
                {
                    _decimalPlaces = 0;
                }
                return _decimalPlaces;
            }
        }

        public ValueFormat DefaultValueFormat
        {
            get
            {
                // Dec for the sample count and Float otherwise, matching DataType.
                ValueFormat valueFormat = ValueFormat.Float;
                switch (_type)
                {
                    case SamplingParameterType.TotalTime:
                        valueFormat = ValueFormat.Float;
                        break;
                    case SamplingParameterType.SamplingPeriod:
                        valueFormat = ValueFormat.Float;
                        break;
                    case SamplingParameterType.MaxNbOfSamples:
                        valueFormat = ValueFormat.Dec;
                        break;
                }
                return valueFormat;
            }
        }

        public double RoundingIncrement
        {
            get { return _roundingIncrement; }
        }

        public string TooltipText
        {
            get { return string.Empty; }
        }

        public bool IsUserLevelAvailable(string userLevel)
        {
            return true;
        }

        public bool GetEnumRange<T>(ref List<T> enumRange)
        {
            return false;
        }

        public bool GetValue(ref byte[] value)
        {
            return false;
        }

        public bool GetValue(ref string value, ref string unit, ValueFormat format)
        {
            return false;
        }

        public bool SetValue(string value)
        {
            return false;
        }

        /// <summary>
        /// Always succeeds and leaves the description unchanged.
        /// </summary>
        public bool GetValueDescription(string value, ref string description)
        {
            return true;
        }

        public bool GetValueDescription<T>(T value, ref string description)
        {
            return true;
        }

        public bool GetDefaultValue(ref string value, ref string unit, ValueFormat format)
        {
            return false;
        }

        public bool GetDefaultValue<T>(ref T value, ref string unit)
        {
            return false;
        }

        public bool SetDefaultValue()
        {
            return false;
        }

        public bool GetRawValue<T>(ref T value)
        {
            return false;
        }

        /// <summary>
        /// On success both messages are cleared to empty; on failure they are left as they were.
        /// </summary>
        public bool GetRange<T>(ref T minValue, ref T maxValue, ref string minMessage, ref string maxMessage)
        {
            bool isSuccess = false;

            if (GetRange(ref minValue, ref maxValue))
            {
                minMessage = string.Empty;
                maxMessage = string.Empty;
                isSuccess = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// Each range is fetched from the proxy in its own type (double for times, int for the
        /// count) and converted to T with Convert.ChangeType, which throws rather than returning
        /// false when the conversion is impossible. For example, a period range of 0.5 to 10.0 read
        /// as int gives 0 and 10. A null proxy returns false and leaves the refs unchanged.
        /// </summary>
        public bool GetRange<T>(ref T minValue, ref T maxValue)
        {
            bool isSuccess = false;
            if (_sampling != null)
            {
                switch (_type)
                {
                    case SamplingParameterType.TotalTime:
                        {
                            double min = 0.0;
                            double max = 0.0;
                            if (_sampling.GetTotalTimeRange(ref min, ref max))
                            {
                                minValue = (T)Convert.ChangeType(min, typeof(T));
                                maxValue = (T)Convert.ChangeType(max, typeof(T));
                                isSuccess = true;
                            }
                        }
                        break;
                    case SamplingParameterType.SamplingPeriod:
                        {
                            double min = 0.0;
                            double max = 0.0;
                            if (_sampling.GetSamplingPeriodRange(ref min, ref max))
                            {
                                minValue = (T)Convert.ChangeType(min, typeof(T));
                                maxValue = (T)Convert.ChangeType(max, typeof(T));
                                isSuccess = true;
                            }
                        }
                        break;
                    case SamplingParameterType.MaxNbOfSamples:
                        {
                            int min = 0;
                            int max = 0;
                            if (_sampling.GetMaxNbOfSamplesRange(ref min, ref max))
                            {
                                minValue = (T)Convert.ChangeType(min, typeof(T));
                                maxValue = (T)Convert.ChangeType(max, typeof(T));
                                isSuccess = true;
                            }
                        }
                        break;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Always rereads from the proxy first. The runtime type of the value passed in chooses the
        /// result: a double receives the cached double and a long receives the rounded long. Any
        /// other type, such as int, returns false even after a successful read, so value must
        /// already hold a double or a long.
        /// </summary>
        public bool GetValue<T>(ref T value, ref string unit)
        {
            var isSuccess = ReadValue();
            if (isSuccess)
            {
                isSuccess = false;
                if (_doubleValue.GetType() == value.GetType())
                {
                    value = (T)(object)_doubleValue;
                    unit = _unit;
                    isSuccess = true;
                }

                if (_intValue.GetType() == value.GetType())
                {
                    value = (T)(object)_intValue;
                    unit = _unit;
                    isSuccess = true;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// A double sets the double and derives the long; a long sets the long and derives the
        /// double; any other type returns false without writing. Changed is raised only when the
        /// derived form moved and the proxy write succeeded. Example: with a cache of 2.1 and 2,
        /// setting 2.4 rounds to 2, so the double and the proxy are updated but no Changed is
        /// raised; setting 2.6 gives 3 and raises Changed.
        /// </summary>
        public bool SetValue<T>(T value)
        {
            var isSuccess = false;
            bool isChanged = false;
            var type = value.GetType();
            if (type == _doubleValue.GetType())
            {
                _doubleValue = (double)(object)value;
                long intValue = ConvertValue(_doubleValue);
                if (intValue != _intValue)
                {
                    _intValue = intValue;
                    isChanged = true;
                }
                isSuccess = true;
            }
            else if (type == _intValue.GetType())
            {
                _intValue = (long)(object)value;
                double doubleValue = ConvertValue(_intValue);
                // Compared against double.Epsilon, so any difference at all counts as a change.
                if (Math.Abs(doubleValue - _doubleValue) >  double.Epsilon)
                {
                    _doubleValue = doubleValue;
                    isChanged = true;
                }
                isSuccess = true;
            }

            // The proxy write decides the result; a rejected write still leaves the new value in
            // the cache.
            if (isSuccess)
            {
                isSuccess = WriteValue();
            }

            if (isSuccess && isChanged)
            {
                OnChanged();
            }
            return isSuccess;
        }

        /// <summary>
        /// Time and period come back from the proxy together with unit, decimal places and rounding
        /// increment, and the long is derived from the double. The sample count is read from an int
        /// property with an empty unit, and the double cache is left alone. A false result from the
        /// proxy getter leaves _intValue as it was.
        /// </summary>
        private bool ReadValue()
        {
            bool isSuccess = false;
            if (_sampling != null)
            {
                switch (_type)
                {
                    case SamplingParameterType.TotalTime:
                        if (_sampling.GetTotalTime(ref _doubleValue, ref _unit, ref _decimalPlaces, ref _roundingIncrement))
                        {
                            _intValue = ConvertValue(_doubleValue);
                            isSuccess = true;
                        }
                        break;
                    case SamplingParameterType.SamplingPeriod:
                        if (_sampling.GetSamplingPeriod(ref _doubleValue, ref _unit, ref _decimalPlaces, ref _roundingIncrement))
                        {
                            _intValue = ConvertValue(_doubleValue);
                            isSuccess = true;
                        }
                        break;
                    case SamplingParameterType.MaxNbOfSamples:
                        _intValue = _sampling.MaxNbOfSamples;
                        _unit = string.Empty;
                        isSuccess = true;
                        break;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Time and period send the cached double, and the proxy setter's result counts; the sample
        /// count is assigned as the long cast to int and always counts as success.
        /// </summary>
        private bool WriteValue()
        {
            bool isSuccess = false;
            if (_sampling != null)
            {
                switch (_type)
                {
                    case SamplingParameterType.TotalTime:
                        isSuccess = _sampling.SetTotalTime(_doubleValue);
                        break;
                    case SamplingParameterType.SamplingPeriod:
                        isSuccess = _sampling.SetSamplingPeriod(_doubleValue);
                        break;
                    case SamplingParameterType.MaxNbOfSamples:
                        _sampling.MaxNbOfSamples = (int)_intValue;
                        isSuccess = true;
                        break;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Math.Round rounds halves to even by default: 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        private long ConvertValue(double value)
        {
            return (long)Math.Round(value);
        }

        private double ConvertValue(long value)
        {
            return value;
        }

        /// <summary>
        /// Each model listens only to the proxy event for its own type and forwards it as Changed
        /// through the handlers at the end of the class.
        /// </summary>
        private void InitEventHandlers()
        {
            if (_sampling != null)
            {
                if (_type == SamplingParameterType.SamplingPeriod)
                {
                    _sampling.SamplingPeriodChanged += OnSamplingPeriodChanged;
                }
                else if (_type == SamplingParameterType.MaxNbOfSamples)
                {
                    _sampling.MaxNbOfSamplesChanged += OnMaxNbOfSamplesChanged;
                }
                else if (_type == SamplingParameterType.TotalTime)
                {
                    _sampling.TotalTimeChanged += OnTotalTimeChanged;
                }
            }
        }

        /// <summary>
        /// True when at least one handler is attached to Changed; a null delegate means no handler.
        /// </summary>
        public bool IsChangedEventRegistered()
        {
            bool isChangedEventRegistered = false;
            if (Changed != null)
            {
                isChangedEventRegistered = Changed.GetInvocationList().Length > 0;
            }
            return isChangedEventRegistered;
        }

        public bool GetEnumVariableUniqueId(string structVariableUniqueId, int index, ref string uniqueId)
        {
            return false;
        }

        private void OnChanged()
        {
            var handler = Changed;
            if (handler != null) handler(this, new GenericEventArgs<IParameterModel>(this));
        }

        /// <summary>
        /// Public so that outside code can tell the editors the range has changed; it passes this
        /// model as the event parameter.
        /// </summary>
        public void OnRangeChanged()
        {
            var handler = RangeChanged;
            if (handler != null) handler(this, new GenericEventArgs<IParameterModel>(this));
        }

        /// <summary>
        /// The three proxy handlers ignore the proxy's args and simply forward through OnChanged.
        /// </summary>
        private void OnSamplingPeriodChanged(object sender, EventArgs eventArgs)
        {
            OnChanged();
        }

        private void OnMaxNbOfSamplesChanged(object sender, EventArgs eventArgs)
        {
            OnChanged();
        }

        private void OnTotalTimeChanged(object sender, EventArgs eventArgs)
        {
            OnChanged();
        }
    }
}
