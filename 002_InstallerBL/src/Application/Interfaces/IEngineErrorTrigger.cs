/*
 * Declares triggers for engine error cases. The generic and execute-package-complete triggers take
 * an error code, and the disk-space trigger takes an index.
 */
namespace InstallerBL.Application.Interfaces
{  
    public interface IEngineErrorTrigger
    {
        void TriggerFatalError();
        void TriggerCacheHashCodeError();
        void TriggerFileNotAvailable();
        void TriggerProductAlreadyInstalled();
        void TriggerGenericError(int errorCode);
        void TriggerExecutePackageCompleteError(int errorCode);
        void TriggerInsufficientDiskSpace(int index);
    }
}
