/*
 * A recorder configuration reads and writes its id and label, reports its predefined and internal
 * flags, and passes both modes as plain Int32, so enum values need a cast.
 */
using System;

namespace CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Interfaces
{
    public interface IDataRecorderConfigurationProxyCallback
    {
        String GetUniqueId();
        String GetLabel();
        bool SetUniqueId(String uniqueId);
        bool SetLabel(String label);

        bool IsPredefined();
        bool IsInternal();

        Int32 GetAcquisitionMode();
        bool  SetAcquisitionMode(Int32 acquisitionMode);

        Int32 GetChannelParameterSelectionMode();
        bool  SetChannelParameterSelectionMode(Int32 selectionMode);
    }
}
