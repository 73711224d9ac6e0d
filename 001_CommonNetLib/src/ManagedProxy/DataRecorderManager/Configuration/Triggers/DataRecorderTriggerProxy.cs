using System;
using System.Collections.Generic;
using System.ComponentModel;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Triggers.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;

namespace CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Triggers
{
    /// <summary>
    /// The recorder trigger: the active trigger group, trigger and mode chosen by name from the
    /// host's selection lists, their attributes, and the time recorded before the trigger. Without
    /// a callback the names are empty, the lists and attributes null, the times 0 and the Get
    /// methods return false.
    /// </summary>
    public class DataRecorderTriggerProxy : IInteropCallbackInit, INotifyPropertyChanged
    {
        private IDataRecorderTriggerProxyCallback _proxyCallback;
        private ParameterViewConnectionManagerProxy _connectionManager;
        private ParameterDictionaryProxy _parameterDictionary;
        /// <summary>
        /// Read from the host on first access; UpdateAttributes and ResetAttributes drop it so the
        /// next read fetches the attributes of the trigger now active.
        /// </summary>
        private List<DataRecorderTriggerAttributeProxy> _attributes;

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            var result = false;
            var proxyCallback = callback as IDataRecorderTriggerProxyCallback;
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

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised by the host through OnRaiseDataChanged when attribute values changed.
        /// </summary>
        public event EventHandler DataChanged;

        public string ActiveTriggerGroup
        {
            get
            {
                var triggerGroup = string.Empty;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetActiveTriggerGroup(ref triggerGroup);
                }
                return triggerGroup;
            }
            set
            {
                if (ActiveTriggerGroup != value)
                {
                    if (_proxyCallback != null)
                    {
                        _proxyCallback.SetActiveTriggerGroup(value);
                    }
                    OnPropertyChanged("ActiveTriggerGroup");
                }
            }
        }

        public string ActiveTrigger
        {
            get
            {
                var trigger = string.Empty;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetActiveTrigger(ref trigger);
                }
                return trigger;
            }
            set
            {
                if (ActiveTrigger != value)
                {
                    if (_proxyCallback != null)
                    {
                        _proxyCallback.SetActiveTrigger(value);
                    }
                    OnPropertyChanged("ActiveTrigger");
                }
            }
        }

        public string ActiveTriggerMode
        {
            get
            {
                var triggerMode = string.Empty;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetActiveTriggerMode(ref triggerMode);
                }
                return triggerMode;
            }
            set
            {
                if (ActiveTriggerMode != value)
                {
                    if (_proxyCallback != null)
                    {
                        _proxyCallback.SetActiveTriggerMode(value);
                    }
                    OnPropertyChanged("ActiveTriggerMode");
                }
            }
        }

        /// <summary>
        /// Null when the host cannot fill the list.
        /// </summary>
        public List<string> TriggerGroups
        {
            get
            {
                var list = new List<string>();
                return _proxyCallback != null && _proxyCallback.GetTriggerGroupSelection(list) ? list : null;
            }
        }

        public List<string> Triggers
        {
            get
            {
                var list = new List<string>();
                return _proxyCallback != null && _proxyCallback.GetTriggerSelection(list) ? list : null;
            }
        }

        public List<string> TriggerModes
        {
            get
            {
                var list = new List<string>();
                return _proxyCallback != null && _proxyCallback.GetTriggerModeSelection(list) ? list : null;
            }
        }

        /// <summary>
        /// The attributes of the active trigger, each linked to this trigger's dictionary and
        /// connection manager. Null when the host cannot fill the list.
        /// </summary>
        public List<DataRecorderTriggerAttributeProxy> Attributes
        {
            get
            {
                if (_attributes == null && _proxyCallback != null)
                {
                    var attributes = new List<DataRecorderTriggerAttributeProxy>();
                    if (_proxyCallback.GetAttributeList(attributes))
                    {
                        foreach (var attribute in attributes)
                        {
                            attribute.InitParameterDictionary(_parameterDictionary);
                            attribute.InitConnectionManager(_connectionManager);
                        }
                        _attributes = attributes;
                    }
                }
                return _attributes;
            }
        }

        /// <summary>
        /// The time recorded before the trigger, in the unit GetPrecedingTime reports.
        /// </summary>
        public double PrecedingTime
        {
            get
            {
                double precedingTime = 0.0;
                string unit = string.Empty;
                uint decimalPlaces = 0;
                GetPrecedingTime(ref precedingTime, ref unit, ref decimalPlaces);
                return precedingTime;
            }
        }

        /// <summary>
        /// The share of the samples recorded before the trigger.
        /// </summary>
        public double PrecedingSamplesRatio
        {
            get
            {
                double ratio = 0.0;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetPrecedingSamplesRatio(ref ratio);
                }
                return ratio;
            }
            set
            {
                if (Math.Abs(PrecedingSamplesRatio - value) > Double.Epsilon)
                {
                    if (_proxyCallback != null)
                    {
                        _proxyCallback.SetPrecedingSamplesRatio(value);
                    }
                    OnPropertyChanged("PrecedingSamplesRatio");
                }
            }
        }

        public bool GetPrecedingTime(ref double precedingTime, ref string unit, ref uint decimalPlaces)
        {
            return _proxyCallback != null && _proxyCallback.GetPrecedingTime(ref precedingTime, ref unit, ref decimalPlaces);
        }

        public bool GetPrecedingTimeRange(ref double minPrecedingTime, ref double maxPrecedingTime)
        {
            return _proxyCallback != null && _proxyCallback.GetPrecedingTimeRange(ref minPrecedingTime, ref maxPrecedingTime);
        }

        public bool GetTriggerDescription(string name, ref string description)
        {
            return _proxyCallback != null && _proxyCallback.GetTriggerDescription(name, ref description);
        }

        /// <summary>
        /// Lets the host re-read the attributes, e.g. after the active trigger or mode changed; the
        /// next read of Attributes fetches them.
        /// </summary>
        public bool UpdateAttributes()
        {
            ResetAttributes();
            return _proxyCallback != null && _proxyCallback.UpdateAttributes();
        }

        public void ResetAttributes()
        {
            _attributes = null;
        }

        /// <summary>
        /// A null argument leaves the previous connection manager in place and returns false.
        /// </summary>
        public bool InitConnectionManager(ParameterViewConnectionManagerProxy connectionManager)
        {
            var result = false;
            if (connectionManager != null)
            {
                _connectionManager = connectionManager;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// A null argument leaves the previous dictionary in place and returns false.
        /// </summary>
        public bool InitParameterDictionary(ParameterDictionaryProxy parameterDictionary)
        {
            var result = false;
            if (parameterDictionary != null)
            {
                _parameterDictionary = parameterDictionary;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Copies the active group, trigger and mode (in that order, since each narrows the next
        /// selection) and the preceding samples ratio.
        /// </summary>
        public void CopyFrom(DataRecorderTriggerProxy source)
        {
            if (source != null)
            {
                ActiveTriggerGroup = source.ActiveTriggerGroup;
                ActiveTrigger = source.ActiveTrigger;
                ActiveTriggerMode = source.ActiveTriggerMode;
                PrecedingSamplesRatio = source.PrecedingSamplesRatio;
            }
        }

        public void OnRaiseDataChanged()
        {
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
