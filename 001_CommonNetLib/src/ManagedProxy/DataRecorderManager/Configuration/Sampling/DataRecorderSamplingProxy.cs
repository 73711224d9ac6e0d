/*
 * Wraps a sampling configuration callback behind .NET properties, methods and events. Every read
 * and write is forwarded to the IDataRecorderSamplingProxyCallback held after
 * InitCallbackInterface succeeds. While no callback is held, calls fall back to zero, false or no
 * action. The properties compare the callback's current value with the new one and raise Changed
 * only when they differ. The explicit Set methods forward and then raise their own specific event
 * even without a callback. CopyFrom pushes another proxy's three settings through the property
 * setters, so change events fire on this instance.
 */
using System;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Sampling.Interfaces;

namespace CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Sampling
{
    public class DataRecorderSamplingProxy : IInteropCallbackInit
    {
        /// <summary>
        /// Null until InitCallbackInterface accepts a callback, and null again after
        /// ResetCallbackInterface; every member checks it before use.
        /// </summary>
        private IDataRecorderSamplingProxyCallback _proxyCallback;

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool result = false;

            // The 'as' cast yields null for a null argument or for a callback of another
            // interface, so either case leaves the held callback unchanged and returns false.
            IDataRecorderSamplingProxyCallback proxyCallback = (callback as IDataRecorderSamplingProxyCallback);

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
            // Returns null when no callback is held.
            return (_proxyCallback as IInteropCallback);
        }

        public event EventHandler Changed;

        public event EventHandler SamplingPeriodChanged;

        public event EventHandler MaxNbOfSamplesChanged;

        public event EventHandler TotalTimeChanged;

        public int MaxNbOfSamples
        {
            get
            {
                // Stays 0 when no callback is held, so the getter then reports zero.
                int maxNbOfSamples = 0;

                if (_proxyCallback != null)
                {
                    _proxyCallback.GetMaxNbOfSamples(ref maxNbOfSamples);
                }

                return maxNbOfSamples;
            }

            set
            {
                // Reads the current value through the getter, so with no callback the current
                // value is 0: setting 0 does nothing, while setting 5 still raises Changed even
                // though nothing is stored.
                if (this.MaxNbOfSamples != value)
                {
                    if (_proxyCallback != null)
                    {   
                        _proxyCallback.SetMaxNbOfSamples(value);
                    }

                    // Only the general Changed event is raised here, not MaxNbOfSamplesChanged.
                    this.OnRaiseChanged();
                }
            }
        }

        public int NbOfRecordedSamples
        {
            get
            {
                int nbOfRecordedSamples = 0;

                if (_proxyCallback != null)
                {
                    _proxyCallback.GetNbOfRecordedSamples(ref nbOfRecordedSamples);
                }

                return nbOfRecordedSamples;
            }
        }

        public double SamplingPeriod
        {
            get
            {
                double samplingPeriod = 0.0;
                // The callback fills in unit, decimal places and rounding increment, but they are
                // discarded here; GetSamplingPeriod returns them to the caller.
                string unit = string.Empty;
                uint decimalPlaces = 0;
                double roundingIncrement = 0.0;

                if (_proxyCallback != null)
                {
                    _proxyCallback.GetSamplingPeriod(ref samplingPeriod, ref unit, ref decimalPlaces, ref roundingIncrement);
                }

                return samplingPeriod;
            }

            set
            {
                // Double.Epsilon is the smallest positive double, so any two unequal values count
                // as different: a current value of 0.01 with a new value of 0.01 skips the write,
                // while 0.02 triggers it.
                if (Math.Abs(this.SamplingPeriod - value) > Double.Epsilon)
                {
                    double samplingPeriod = value;

                    if (_proxyCallback != null)
                    {
                        _proxyCallback.SetSamplingPeriod(samplingPeriod);
                    }

                    // Raises Changed rather than SamplingPeriodChanged, and does so even when no
                    // callback received the value.
                    this.OnRaiseChanged();
                }
            }
        }

        public double TotalTime
        {
            get
            {
                double totalTime = 0.0;
                string unit = string.Empty;
                uint decimalPlaces = 0;
                double roundingIncrement = 0.0;

                if (_proxyCallback != null)
                {
                    _proxyCallback.GetTotalTime(ref totalTime, ref unit, ref decimalPlaces, ref roundingIncrement);
                }

                return totalTime;
            }

            set
            {
                // Applies the same change test as SamplingPeriod to the total time reported by the
                // callback.
                if (Math.Abs(this.TotalTime - value) > Double.Epsilon)
                {
                    double totalTime = value;

                    if (_proxyCallback != null)
                    {
                        _proxyCallback.SetTotalTime(totalTime);
                    }

                    this.OnRaiseChanged();
                }
            }
        }

        public bool GetSamplingPeriod(ref double samplingPeriod, ref string unit, ref uint decimalPlaces, ref double roundingIncrement)
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                // The result is whatever the callback reports; with no callback, the ref arguments
                // keep the caller's values and false is returned.
                result = _proxyCallback.GetSamplingPeriod(ref samplingPeriod, ref unit, ref decimalPlaces, ref roundingIncrement);
            }

            return result;
        }

        public bool SetSamplingPeriod(double samplingPeriod, string unit, uint decimalPlaces)
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.SetSamplingPeriod(samplingPeriod, unit, decimalPlaces);
            }

            // Raised whether or not a callback is held or the call succeeded, so listeners should
            // re-read the value rather than assume it changed.
            this.OnRaiseSamplingPeriodChanged();

            return result;
        }

        public bool SetSamplingPeriod(double samplingPeriod)
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.SetSamplingPeriod(samplingPeriod);
            }

            // Follows the overload above but sends only the number, leaving unit and decimal
            // places to the callback.
            this.OnRaiseSamplingPeriodChanged();

            return result;
        }

        public bool GetTotalTime(ref double totalTime, ref string unit, ref uint decimalPlaces, ref double roundingIncrement)
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetTotalTime(ref totalTime, ref unit, ref decimalPlaces, ref roundingIncrement);
            }

            return result;
        }

        public bool SetTotalTime(double totalTime)
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.SetTotalTime(totalTime);
            }

            // Raised regardless of the result, as in SetSamplingPeriod.
            this.OnRaiseTotalTimeChanged();

            return result;
        }

        public bool GetSamplingPeriodRange(ref double minSamplingPeriod, ref double maxSamplingPeriod)
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                // The bounds come straight from the callback; the setters in this class do not
                // check values against them.
                result = _proxyCallback.GetSamplingPeriodRange(ref minSamplingPeriod, ref maxSamplingPeriod);
            }

            return result;
        }

        public bool GetMaxNbOfSamplesRange(ref int minMaxNbOfSamples, ref int maxMaxNbOfSamples)
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetMaxNbOfSamplesRange(ref minMaxNbOfSamples, ref maxMaxNbOfSamples);
            }

            return result;
        }

        public bool GetNbOfRecordedSamplesRange(ref int minNbOfSamples, ref int maxNbOfSamples)
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetNbOfRecordedSamplesRange(ref minNbOfSamples, ref maxNbOfSamples);
            }

            return result;
        }

        public bool GetTotalTimeRange(ref double minTotalTime, ref double maxTotalTime)
        {
            bool result = false;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetTotalTimeRange(ref minTotalTime, ref maxTotalTime);
            }

            return result;
        }

        /// <summary>
        /// A null source is ignored.
        /// </summary>
        public void CopyFrom(DataRecorderSamplingProxy source)
        {
            if (source != null)
            {
                // Each assignment reads the source through its own callback and writes here only
                // on a difference, so copying three differing values raises Changed three times.
                this.MaxNbOfSamples = source.MaxNbOfSamples;
                this.SamplingPeriod = source.SamplingPeriod;
                this.TotalTime = source.TotalTime;
            }
        }

        public void OnRaiseChanged()
        {
            // Copying the delegate to a local before the null check keeps a handler that is
            // removed on another thread from making it null between the test and the call.
            EventHandler handler = this.Changed;

            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        public void OnRaiseSamplingPeriodChanged()
        {
            EventHandler handler = this.SamplingPeriodChanged;

            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        public void OnRaiseMaxNbOfSamplesChanged()
        {
            EventHandler handler = this.MaxNbOfSamplesChanged;

            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        public void OnRaiseTotalTimeChanged()
        {
            EventHandler handler = this.TotalTimeChanged;

            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
    }
}
