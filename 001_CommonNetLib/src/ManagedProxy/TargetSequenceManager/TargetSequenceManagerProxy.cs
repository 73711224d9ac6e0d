/*
 * Forwards target sequence work to a callback object: locking a sequence by guid, setting
 * operation mode, sequence count and recorder period, adding or changing targets, starting and
 * stopping, and reading recorded data. Without a callback each call returns false, -1 or 0. Lock
 * stores the guid in _activeGuid and Unlock clears it, and Release uses that guid to stop, reset
 * and unlock. State changes arrive as integers through OnTargetSequenceManagerStateChange, are
 * converted and raised as StateChange, and a Stopped state clears the _stopping flag that Release
 * polls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.TargetSequenceManager.Events;
using CommonNetLib.ManagedProxy.TargetSequenceManager.Interfaces;

namespace CommonNetLib.ManagedProxy.TargetSequenceManager
{
    public class TargetSequenceManagerProxy : IInteropCallbackInit
    {
        //##### private member declarations #####
        private ITargetSequenceManagerProxyCallback _proxyCallback;
        /// <summary>
        /// Guid of the last successful Lock, set back to Guid.Empty by a successful Unlock; Release
        /// does nothing while it equals Guid.Empty.
        /// </summary>
        private Guid _activeGuid;
        /// <summary>
        /// Set by Release before stopping and cleared when a Stopped state is reported to a
        /// subscribed StateChange; Release polls it to learn that the stop completed.
        /// </summary>
        private bool _stopping;

        //########## INIT ##########
        public bool InitCallbackInterface(IInteropCallback callback)
        {
            // Accepts only an ITargetSequenceManagerProxyCallback; other objects return false and
            // leave the stored callback unchanged.
            bool result = false;

            if (callback is ITargetSequenceManagerProxyCallback proxyCallback)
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
        
        //########## EVENT ############
        public event EventHandler<StateChangedEventArgs> StateChange;

        /// <summary>
        /// ConvertToTargetSequenceManagerState casts incoming integers onto these members, so 0 and
        /// 1 must keep their meaning.
        /// </summary>
        public enum TargetSequenceManagerState { Stopped = 0, Running = 1 }

        //########## FUNCTIONS METHODS ##########
        public bool Lock(Guid guid)
        {
            bool result = false;
            
            // Comparing with true treats a missing callback (a null result) like a refused lock;
            // only a successful lock becomes the active guid.
            if(_proxyCallback?.Lock(guid) == true)
            {
                _activeGuid = guid;
                result = true;
            }
            return result;
        }

        public bool Unlock(Guid guid)
        {
            bool returnValue = false;
            
            if(_proxyCallback?.Unlock(guid) == true)
            {
                // Cleared only on success, so after a failed unlock Release still targets this
                // guid.
                _activeGuid = Guid.Empty;
                returnValue = true;
            }
            return returnValue;
        }

        public bool ResetSequence(Guid guid)
        {
            bool returnValue = false;
            
            if(_proxyCallback?.ResetSequence(guid) == true)
            {
                returnValue = true;
            }
            return returnValue;
        }
        public bool SetOperationMode(Guid guid, Cia402OperationMode operationMode)
        {
            bool result = false;

            // The mode is passed to the callback as its integer value.
            if(_proxyCallback?.SetOperationMode(guid, (int)operationMode) == true)
            {
                
                result = true;
            }

            return result;
        }
     
        public bool SetNumberOfSequences(Guid guid, long value)
        {
            bool result = false;

            if(_proxyCallback?.SetNumberOfSequences(guid, value) == true)
            {
                result = true;
            }

            return result;
        }
        
        public bool SetRecorderTimePeriod(Guid guid, int value)
        {
            bool result = false;

            if(_proxyCallback?.SetRecorderTimePeriod(guid, value) == true)
            {
                result = true;
            }

            return result;
        }
        
        //------ TARGETS -------
        public int AddTarget(Guid guid, long targetCurrent, long pulseWidth)
        {
            // -1 without a callback; otherwise the callback's value is returned unchanged.
            int result = -1;

            if(_proxyCallback != null)
            {
                result = _proxyCallback.AddTarget(guid, targetCurrent, pulseWidth);
            }

            return result;
        }

        /// <summary>
        /// Each AddTarget overload forwards its own set of arguments unchanged to the callback
        /// overload with the same parameters.
        /// </summary>
        public int AddTarget(Guid guid, long targetVelocity, long acceleration, long deceleration, long plateauTime)
        {
            int result = -1;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.AddTarget(guid, targetVelocity, acceleration, deceleration, plateauTime);
            }

            return result;
        }

        public int AddTarget(Guid guid, long targetPosition, bool targetType, long profileType, long velocity, long acceleration, long deceleration, long plateauTime)
        {
            int result = -1;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.AddTarget(guid, targetPosition, targetType, profileType, velocity, acceleration, deceleration, plateauTime);
            }

            return result;
        }

        public bool ChangeTarget(Guid guid, int targetIndex, long targetCurrent, long pulseWidth)
        {
            bool result = false;

            // As in the other forwarding methods, false covers both a missing callback and a
            // callback returning false.
            if (_proxyCallback?.ChangeTarget(guid, targetIndex, targetCurrent, pulseWidth) == true)
            {
                result = true;
            }

            return result;
        }

        public bool ChangeTarget(Guid guid, int targetIndex, long targetVelocity, long acceleration, long deceleration, long plateauTime)
        {
            bool result = false;

            if (_proxyCallback?.ChangeTarget(guid, targetIndex, targetVelocity, acceleration, deceleration, plateauTime) == true)
            {
                result = true;
            }

            return result;
        }

        public bool ChangeTarget(Guid guid, int targetIndex, long targetPosition, bool targetType, long profileType, long velocity, long acceleration, long deceleration, long plateauTime)
        {
            bool result = false;

            if (_proxyCallback?.ChangeTarget(guid, targetIndex, targetPosition, targetType, profileType, velocity, acceleration, deceleration, plateauTime) == true)
            {
                result = true;
            }

            return result;
        }
        
        //------ RESULTS -------
        public bool GetRecordedData(List<int> demandValue, List<int> actualValue, 
                                    List<int> errorValue, List<int> timeStamp)
        {
            bool result = false;

            // The four lists are handed over as given for the callback to fill; the result is
            // false without a callback.
            if (_proxyCallback?.GetRecordedData(demandValue, actualValue, errorValue, timeStamp) == true)
            {
                result = true;
            }

            return result;
        }

        public uint GetSequenceCount()
        {
            uint result = 0;

            if (_proxyCallback != null)
            {
                result = _proxyCallback.GetSequenceCount();
            }

            return result;
        }
        
        //---------------------- EXECUTE SEQUENCE ------------------------
        public bool StartSequence(Guid guid, bool recordData, bool dummySequence = false)
        {
            bool result = false;

            // dummySequence defaults to false and is forwarded as is.
            if(_proxyCallback?.StartSequence(guid, recordData, dummySequence) == true)
            {
                result = true;
            }

            return result;
        }
        
        public bool StopSequence(Guid guid)
        {
            bool result = false;

            if(_proxyCallback?.StopSequence(guid) == true)
            {
                result = true;
            }

            return result;
        }
        //------------------- CALLBACK METHODS -----------------

        public static TargetSequenceManagerState ConvertToTargetSequenceManagerState(int value)
        {
            // Stopped is the fallback for any integer other than the two defined values.
            TargetSequenceManagerState result = TargetSequenceManagerState.Stopped;
            // An int-to-enum cast does not fail in C#, so the result is checked against both
            // members: 1 gives Running, 0 gives Stopped, and 7 matches neither and falls back to
            // Stopped.
            var tempState = (TargetSequenceManagerState) value;

            if(tempState == TargetSequenceManagerState.Stopped || tempState == TargetSequenceManagerState.Running)
            {
                result = (TargetSequenceManagerState) value;
            }
            return result;
        }

        public virtual void OnTargetSequenceManagerStateChange(int stateValue)
        {
            
            var handler = StateChange;
            if (handler != null)
            {
                var state = ConvertToTargetSequenceManagerState(stateValue);
                handler(this, new StateChangedEventArgs(state));
                // Conversion and this reset happen only when a handler is subscribed, so without
                // one a Stopped report leaves _stopping set and Release waits until its timeout.
                if(state == TargetSequenceManagerState.Stopped) _stopping = false;
            }
        }
        
        /// <summary>
        /// Stops the sequence for the active guid, waits for a Stopped report or 10 seconds, then
        /// drops all StateChange subscribers and resets and unlocks the sequence; returns false
        /// only when no guid is locked, and ignores the results of the stop, reset and unlock
        /// calls.
        /// </summary>
        public bool Release()
        {
            bool returnValue = false;
            if (Guid.Empty != _activeGuid)
            {
                // Set before StopSequence so that a Stopped report arriving during that call still
                // clears it and ends the wait.
                _stopping = true;
                StopSequence(_activeGuid);

                var timespan = new TimeSpan(0, 0, 10);
                var starttime = DateTime.Now;

                do
                {
                    // The loop body runs at least once, so Release waits at least 200 ms even when
                    // the stop was reported already.
                    System.Threading.Thread.Sleep(200);
                } while(_stopping && starttime.Add(timespan) > DateTime.Now);
                
                
                // Removes every subscriber, so earlier listeners get no StateChange after release.
                StateChange = null;
                ResetSequence(_activeGuid);
                // A successful Unlock resets _activeGuid, so a second Release call returns false.
                Unlock(_activeGuid);
                returnValue = true;
            }
                
            return returnValue;
        }
    }
}
