/*
 * Declares calls that build and run a target sequence identified by a Guid: lock and unlock it,
 * set its mode, count and recorder period, add or change targets, start and stop it, and read back
 * recorded data.
 */
using System;
using System.Collections.Generic;

namespace CommonNetLib.ManagedProxy.TargetSequenceManager.Interfaces
{
    public interface ITargetSequenceManagerProxyCallback
    {
        //***********
        // functions
        //***********

        bool Lock(Guid guid);

        bool Unlock(Guid guid);

        bool ResetSequence(Guid guid);

        bool SetOperationMode(Guid guid, int operationMode);

        bool SetNumberOfSequences(Guid guid, Int64 value);

        bool SetRecorderTimePeriod(Guid guid, int value);

        /// <summary>
        /// The three AddTarget overloads differ by argument count, taking current, velocity or
        /// position profile values. Each returns an int, unlike the bool results elsewhere.
        /// </summary>
        int AddTarget(Guid guid, Int64 targetCurrent, Int64 pulseWidth);

        int AddTarget(Guid guid, Int64 targetVelocity, Int64 acceleration, Int64 deceleration, Int64 plateauTime);

        int AddTarget(Guid guid, Int64 targetPosition, bool targetType, Int64 profileType, Int64 velocity, Int64 acceleration, Int64 deceleration, Int64 plateauTime);

        /// <summary>
        /// Each ChangeTarget overload mirrors an AddTarget overload, adding targetIndex after the
        /// guid.
        /// </summary>
        bool ChangeTarget(Guid guid, int targetIndex, Int64 targetCurrent, Int64 pulseWidth);

        bool ChangeTarget(Guid guid, int targetIndex, Int64 targetVelocity, Int64 acceleration, Int64 deceleration, Int64 plateauTime);

        bool ChangeTarget(Guid guid, int targetIndex, Int64 targetPosition, bool targetType, Int64 profileType, Int64 velocity, Int64 acceleration, Int64 deceleration, Int64 plateauTime);

        /// <summary>
        /// Takes no Guid, and fills four caller-supplied lists passed without ref.
        /// </summary>
        bool GetRecordedData(List<int> demandValue, List<int> actualValue, List<int> errorValue, List<int> timeStamp);

        UInt32 GetSequenceCount();

        /// <summary>
        /// An optional parameter's default comes from the type a call is made through, so callers
        /// through this interface get false unless they pass dummySequence.
        /// </summary>
        bool StartSequence(Guid guid, bool recordData, bool dummySequence = false);

        bool StopSequence(Guid guid);
    }
}
