/*
 * Keeps four separate lists of analog and digital inputs and outputs from a configuration file,
 * each filled through its Add method and cleared through its RemoveAll method. The lists are
 * exposed read-only as enumerables over the live data. A callback registered through
 * InitCallbackInterface is needed before ConnectParameterDictionary can do anything; until then it
 * returns false.
 */
using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile
{
    public class InputsOutputsProxy : IInteropCallbackInit
    {
        /// <summary>
        /// Each list is exposed by its matching Items property; because these return the list
        /// itself, enumerating while an Add or RemoveAll runs would see the change.
        /// </summary>
        private List<AnalogInputProxy> _analogInputList = new List<AnalogInputProxy>();
        private List<AnalogOutputProxy> _analogOutputList = new List<AnalogOutputProxy>();
        private List<DigitalInputProxy> _digitalInputList = new List<DigitalInputProxy>();
        private List<DigitalOutputProxy> _digitalOutputList = new List<DigitalOutputProxy>();

        /// <summary>
        /// Null until InitCallbackInterface succeeds and again after ResetCallbackInterface;
        /// ConnectParameterDictionary depends on it.
        /// </summary>
        private IInputsOutputsProxyCallback _proxyCallback;

        public IEnumerable<AnalogInputProxy> AnalogInputItems
        {
            get { return _analogInputList; }
        }

        public IEnumerable<AnalogOutputProxy> AnalogOutputItems
        {
            get { return _analogOutputList; }
        }

        public IEnumerable<DigitalInputProxy> DigitalInputItems
        {
            get { return _digitalInputList; }
        }

        public IEnumerable<DigitalOutputProxy> DigitalOutputItems
        {
            get { return _digitalOutputList; }
        }

        #region IInteropCallbackInit Members

        /// <summary>
        /// Accepts only an IInputsOutputsProxyCallback and returns false for anything else, leaving
        /// the previous callback in place.
        /// </summary>
        public bool InitCallbackInterface(IInteropCallback callback)
        {
            var rtn = false;
            var inputsOutputsProxyCallback = callback as IInputsOutputsProxyCallback;
            if (inputsOutputsProxyCallback != null)
            {
                _proxyCallback = inputsOutputsProxyCallback;
                rtn = true;
            }

            return rtn;
        }

        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        /// <summary>
        /// Returns null when no callback is registered.
        /// </summary>
        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as IInteropCallback;
        }

        #endregion

        /// <summary>
        /// Appends without checking for null or duplicates and returns true once added; the other
        /// three Add methods behave the same way for their lists.
        /// </summary>
        public bool AddAnalogInput(AnalogInputProxy analogInputProxy)
        {
            var rtn = false;
            if (_analogInputList != null)
            {
                _analogInputList.Add(analogInputProxy);
                rtn = true;
            }

            return rtn;
        }

        /// <summary>
        /// Clears only the analog inputs; each list has its own RemoveAll method, so clearing
        /// everything takes all four calls.
        /// </summary>
        public bool RemoveAllAnalogInputs()
        {
            var rtn = false;
            if (_analogInputList != null)
            {
                _analogInputList.Clear();
                rtn = true;
            }

            return rtn;
        }

        public bool AddAnalogOutput(AnalogOutputProxy analogOutputProxy)
        {
            var rtn = false;
            if (_analogOutputList != null)
            {
                _analogOutputList.Add(analogOutputProxy);
                rtn = true;
            }

            return rtn;
        }

        public bool RemoveAllAnalogOutputs()
        {
            var rtn = false;
            if (_analogOutputList != null)
            {
                _analogOutputList.Clear();
                rtn = true;
            }

            return rtn;
        }

        public bool AddDigitalInput(DigitalInputProxy digitalInputProxy)
        {
            var rtn = false;
            if (_digitalInputList != null)
            {
                _digitalInputList.Add(digitalInputProxy);
                rtn = true;
            }

            return rtn;
        }

        public bool RemoveAllDigitalInputs()
        {
            var rtn = false;
            if (_digitalInputList != null)
            {
                _digitalInputList.Clear();
                rtn = true;
            }

            return rtn;
        }

        public bool AddDigitalOutput(DigitalOutputProxy digitalOutputProxy)
        {
            var rtn = false;
            if (_digitalOutputList != null)
            {
                _digitalOutputList.Add(digitalOutputProxy);
                rtn = true;
            }

            return rtn;
        }

        public bool RemoveAllDigitalOutputs()
        {
            var rtn = false;
            if (_digitalOutputList != null)
            {
                _digitalOutputList.Clear();
                rtn = true;
            }

            return rtn;
        }

        /// <summary>
        /// Forwards to the callback and returns its result, or false when none is registered.
        /// </summary>
        public bool ConnectParameterDictionary(ParameterDictionaryProxy parameterDictionaryProxy)
        {
            var rtn = false;

            if (_proxyCallback != null)
            {
                rtn = _proxyCallback.ConnectParameterDictionary(parameterDictionaryProxy);
            }

            return rtn;
        }
    }
}
