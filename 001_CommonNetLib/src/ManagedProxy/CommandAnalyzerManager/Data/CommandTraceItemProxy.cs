/*
 * Wraps one entry of a command trace. Index, duration and absolute time come live from an
 * ICommandTraceItemProxyCallback, while the linked command and the child trace items are managed
 * state held in this object. Child items make the trace a tree of CommandTraceItemProxy objects;
 * callers fill CommandTraceItems and set Command, since this class does neither. Without an
 * attached callback every numeric property reads as zero.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data.Interfaces;

namespace CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data
{
    public class CommandTraceItemProxy : IInteropCallbackInit
    {
        #region internal data
        private readonly List<CommandTraceItemProxy> _commandTraceItems;
        private ICommandTraceItemProxyCallback _proxyCallback;
        
        /// <summary>
        /// Set by callers; stays null until assigned and does not depend on the callback.
        /// </summary>
        private AnalyzerCommandProxy _command;
        #endregion


        #region construction
        public CommandTraceItemProxy()
        {
            _command = null;
            
            _commandTraceItems = new List<CommandTraceItemProxy>();
        }

        #endregion


        #region public interface

        public AnalyzerCommandProxy Command
        {
            get { return _command; }
            set { _command = value; }
        }

        
        public List<CommandTraceItemProxy> CommandTraceItems
        {
            get { return _commandTraceItems; }
        }

        public uint Index
        {
            get
            {
                uint index = 0;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetIndex(ref index);
                }
                return index;
            }
        }


        public uint Duration
        {
            get
            {
                uint duration = 0;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetDuration(ref duration);
                }
                return duration;
            }
        }

        public TimeSpan AbsoluteTime
        {
            get
            {
                long absoluteTimeTicks = 0;
                // A zero span is returned when detached, or when GetAbsoluteTime returns false
                // even if it wrote into the ref.
                var result = new TimeSpan(0, 0, 0);
                if (_proxyCallback != null)
                {
                    if (_proxyCallback.GetAbsoluteTime(ref absoluteTimeTicks))
                    {
                        // TimeSpan ticks are 100 ns, so multiplying by 10000 and dividing by 1000
                        // (a net factor of 10) reads the callback value as microseconds: 1500
                        // becomes 15000 ticks, that is 1.5 ms.
                        result = new TimeSpan(absoluteTimeTicks * 10000 / 1000);
                    }                   
                }
                return result;
                
            }
        }

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            var result = false;
            // A mismatched callback type returns false and keeps the earlier callback.
            var proxyCallback = callback as ICommandTraceItemProxyCallback;
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                result = true;
            }
            return result;
        }


        public void ResetCallbackInterface()
        {
            // Only the callback is dropped; Command and CommandTraceItems keep their contents.
            _proxyCallback = null;
        }


        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as IInteropCallback;
        }
        #endregion
    }
}
