/*
 * Event argument types for the regulation tuning states: design, identification, movement, overall
 * manager state and verification. Most carry a system id, some also a controller id, and each
 * carries the new state. All of these are set only in the constructor. The three changing types
 * also carry AllowChange with a public setter, so a handler can overwrite the value passed in and
 * the code raising the event can read it afterwards.
 */
using System;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Interfaces;

namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Events
{
    public class DesignStateChangedEventArgs : EventArgs
    {
        public DesignStateChangedEventArgs(int systemId, int controllerId, ControlLoopDesignState state)
        {
            SystemId = systemId;
            ControllerId = controllerId;
            State = state;
        }

        public ControlLoopDesignState State { get; private set; }
        public int SystemId { get; private set; }
        public int ControllerId { get; private set; }

    }

    /// <summary>
    /// Carries only the system id and the state, with no controller id.
    /// </summary>
    public class IdentificationStateChangedEventArgs : EventArgs
    {
        public IdentificationStateChangedEventArgs(int systemId, SystemIdentificationState state)
        {
            SystemId = systemId;
            State = state;
        }

        public SystemIdentificationState State { get; private set; }
        public int SystemId { get; private set; }
    }

    public class IdentificationStateChangingEventArgs : EventArgs
    {
        public IdentificationStateChangingEventArgs(int systemId, SystemIdentificationState state, bool allowChange)
        {
            SystemId = systemId;
            State = state;
            AllowChange = allowChange;
        }

        public SystemIdentificationState State { get; private set; }
        public int SystemId { get; private set; }

        /// <summary>
        /// Public setter; the constructor sets the starting value and a handler may replace it.
        /// </summary>
        public bool AllowChange { get; set; }
    }

    public class MovementStateChangedEventArgs : EventArgs
    {
        public MovementStateChangedEventArgs(int systemId, int controllerId, TuningMovementState state)
        {
            SystemId = systemId;
            ControllerId = controllerId;
            State = state;
        }

        public int SystemId { get; private set; }
        public int ControllerId { get; private set; }

        public TuningMovementState State { get; private set; }

    }

    public class MovementStateChangingEventArgs : EventArgs
    {
        public MovementStateChangingEventArgs(int systemId, int controllerId, TuningMovementState state,
                                              TuningStage stage, bool allowChange)
        {
            SystemId = systemId;
            ControllerId = controllerId;
            State = state;
            Stage = stage;
            AllowChange = allowChange;
        }

        public int SystemId { get; private set; }
        public int ControllerId { get; private set; }

        public TuningMovementState State { get; private set; }

        /// <summary>
        /// Only the movement changing type carries a TuningStage as well as the state.
        /// </summary>
        public TuningStage Stage { get; private set; }

        public bool AllowChange { get; set; }
    }

    /// <summary>
    /// Overall manager state only, with no system or controller id.
    /// </summary>
    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(RegulationTuningManagerState state)
        {
            State = state;
        }

        public RegulationTuningManagerState State { get; private set; }
    }

    public class VerificationStateChangedEventArgs : EventArgs
    {
        public VerificationStateChangedEventArgs(int systemId, int controllerId, ControlLoopVerificationState state)
        {
            SystemId = systemId;
            ControllerId = controllerId;
            State = state;
        }

        public ControlLoopVerificationState State { get; private set; }
        public int SystemId { get; private set; }
        public int ControllerId { get; private set; }
    }

    public class VerificationStateChangingEventArgs : EventArgs
    {
        public VerificationStateChangingEventArgs(int systemId, int controllerId, ControlLoopVerificationState state,
                                                  bool allowChange)
        {
            SystemId = systemId;
            ControllerId = controllerId;
            State = state;
            AllowChange = allowChange;
        }

        public ControlLoopVerificationState State { get; private set; }
        public int SystemId { get; private set; }
        public int ControllerId { get; private set; }

        /// <summary>
        /// When several handlers are subscribed, each sees the value left by the previous one, so
        /// the last handler's write is the one that remains.
        /// </summary>
        public bool AllowChange { get; set; }
    }
}
