/*
 * Controller-level work goes through this callback: reading the label, version numbers, path and
 * picture string through ref parameters, listing axes by count and index, saving or restoring
 * parameters, resetting or clearing the device, and suspending or resuming communication. Boolean
 * and bool are the same type, so every member except GetAxisCount and GetAxis reports a Boolean
 * result.
 */
using System;
using CommonNetLib.ManagedProxy.Axis;

namespace CommonNetLib.ManagedProxy.Controller.Interfaces
{
    public interface IControllerProxyCallback
    {
        bool GetLabel(ref String label);
        bool GetVersion(ref UInt16 hardwareVersion, ref UInt16 softwareVersion, ref UInt16 applicationNumber, ref UInt16 applicationVersion);
        bool GetControllerPath(ref String path);
        bool GetControllerPicture(ref String base64PictureData);

        int GetAxisCount();
        AxisProxy GetAxis(int index);

        bool SaveAllParameters(Boolean showMsg, Boolean checkState);
        Boolean RestoreDefaultParameters(Boolean showMsg);

        Boolean ResetDevice(Boolean waitForReboot, UInt32 timeout);
        Boolean WaitForReboot(UInt32 timeout);
        bool ClearDevice();

        Boolean Store();

        Boolean Restore();

        Boolean Upload();

        Boolean Download();

        Boolean SuspendCommunication(Boolean closeCommunication, Boolean forwardSuspendRefreshToRoot);
        Boolean ResumeCommunication(Boolean startRefreshing, Boolean forwardResumeRefreshToRoot);

        /// <summary>
        /// GotoSaveState and RestoreState each have an overload without forwardToRoot, so an
        /// implementer must supply both forms.
        /// </summary>
        Boolean GotoSaveState(Boolean backupState);
        Boolean GotoSaveState(Boolean backupState, Boolean forwardToRoot);

        Boolean RestoreState();
        Boolean RestoreState(Boolean forwardToRoot);
    }
}
