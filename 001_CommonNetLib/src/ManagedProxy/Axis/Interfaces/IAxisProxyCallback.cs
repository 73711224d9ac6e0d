/*
 * Callback through which a managed proxy works one axis: its identity, parameter save and default
 * restore, inputs/outputs, connector and unit proxies, CiA 402 state and mode, homing, position
 * and velocity moves, and store, restore, upload and download. Queries hand their values back
 * through ref parameters and answer with a bool. C# requires every ref argument to be definitely
 * assigned before the call, so callers initialise the variable even when they only want to read
 * it.
 */
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;

namespace CommonNetLib.ManagedProxy.Axis.Interfaces
{
    public interface IAxisProxyCallback
    {
        bool GetLabel(ref string label);
        bool GetAxisPath(ref string path);
        ushort GetAxisId();
        bool SaveAllParameters(bool showMsg, bool checkState);
        bool RestoreDefaultParameters(bool showMsg);
        /// <summary>
        /// Inputs/outputs, connectors and units each come as a Create and Delete pair, and each
        /// Delete takes the proxy type its Create returns.
        /// </summary>
        InputsOutputsProxy CreateInputsOutputs();
        bool DeleteInputsOutputs(InputsOutputsProxy inputsOutputsProxy);
        ConnectorsProxy CreateConnectors();
        bool DeleteConnectors(ConnectorsProxy connectorsProxy);
        ParameterUnitsProxy CreateUnits();
        bool DeleteUnits(ParameterUnitsProxy unitsProxy);
        bool ClearDevice();
        bool GotoSafeState();
        bool GetMaxProfileVelocity(ref uint maxProfileVelocity);

        bool SetDeviceState(Cia402DeviceState state);
        bool GetDeviceState(ref Cia402DeviceState state);
        bool SetOperationMode(Cia402OperationMode operationMode);
        bool GetOperationMode(ref Cia402OperationMode operationMode);
        bool GetMovementState(ref bool targetReached);
        bool GetCurrentIs(ref short current);
        bool GetPositionIs(ref int positon);
        bool GetVelocityIs(ref int velocity);

        /// <summary>
        /// Homing settings travel as one group: the same six values in the same order go out
        /// through SetHomingParameter and come back through GetHomingParameter; homeOffset and
        /// homePosition are signed and the rest unsigned.
        /// </summary>
        bool SetHomingParameter(uint homingAcceleration, uint speedSwitch, uint speedIndex, int homeOffset,
            ushort currentThreshold, int homePosition);
        bool GetHomingParameter(ref uint homingAcceleration, ref uint speedSwitch, ref uint speedIndex, ref int homeOffset,
            ref ushort currentThreshold, ref int homePosition);
        /// <summary>
        /// FindHome takes a Cia402HomingMethod whatever its parameter name suggests, and StopHoming
        /// is its counterpart.
        /// </summary>
        bool FindHome(Cia402HomingMethod p_bMethod);
        bool StopHoming();
        bool DefinePosition(int p_lHomePosition);

        /// <summary>
        /// The position profile has three unsigned values, while the velocity profile below has
        /// only acceleration and deceleration, because the target velocity is passed to
        /// MoveWithVelocity.
        /// </summary>
        bool SetPositionProfile(uint profileVelocity, uint profileAcceleration, uint profileDeceleration);
        bool GetPositionProfile(ref uint profileVelocity, ref uint profileAcceleration, ref uint profileDeceleration);
        bool MoveToPosition(int targetPosition, bool absolute, bool immediately);
        bool GetTargetPosition(ref int targetPosition);
        bool HaltPositionMovement();

        bool SetVelocityProfile(uint profileAcceleration, uint profileDeceleration);
        bool GetVelocityProfile(ref uint profileAcceleration, ref uint profileDeceleration);
        /// <summary>
        /// targetVelocity is signed, unlike the unsigned profile values, so its sign can carry
        /// direction.
        /// </summary>
        bool MoveWithVelocity(int targetVelocity);
        bool GetTargetVelocity(ref int targetVelocity);
        bool HaltVelocityMovement();

        bool Store();
        bool Restore();
        bool Upload();
        bool Download();
    }
}
