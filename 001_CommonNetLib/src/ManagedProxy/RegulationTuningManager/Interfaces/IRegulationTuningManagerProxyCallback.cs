/*
 * Declares the calls a host implements so managed code can drive regulation tuning: auto-tuning,
 * system identification, controller design, test signals, verification, and initialising,
 * activating and restoring tuning data. Every call returns a bool. Results come back through ref
 * arguments or through lists the caller passes in to be filled.
 */
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Parameters;
using System.Collections.Generic;

namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Interfaces
{
    public interface IRegulationTuningManagerProxyCallback
    {
        //***********
        // functions
        //***********

        bool StartAutoTune(int systemId, int controllerId);

        bool StopAutoTune(int systemId, int controllerId);

        bool GetManagerState(ref RegulationTuningManagerState state);

        bool GetSystemIdentificationState(int systemId, ref SystemIdentificationState state);

        bool GetControlLoopVerificationState(int systemId, int controllerId, ref ControlLoopVerificationState state);

        bool StartSystemIdentification(int systemId, int ControllerId);

        bool StopSystemIdentification(int systemId, int ControllerId);

        /// <summary>
        /// newFolderName is a ref string, so the implementation can overwrite the caller's value,
        /// while path is passed by value.
        /// </summary>
        bool ExportSystemIdentification(int systemId, int ControllerId, string path, ref string newFolderName);

        /// <summary>
        /// tuningParameters is passed without ref, so only the contents of the caller's list can
        /// change, not which list the caller holds.
        /// </summary>
        bool GetSystemIdentificationParameters(int systemId, TuningParameterDirection direction, List<TuningParameterProxy> tuningParameters);

        bool GetControllerDesignParameters(int systemId, int controllerId, int designId, TuningParameterDirection direction, List<TuningParameterProxy> tuningParameters);

        bool EnableDesignManualDimension(int systemId, int controllerId, int designId, bool enable);

        bool IsDesignManuallyDimensioned(int systemId, int controllerId, int designId);

        bool StartApplyTestSignal(int systemId, int controllerId);

        bool StopApplyTestSignal(int systemId, int controllerId);

        bool GetControllerVerificationSignalTypeLabels(int systemId, int controllerId, List<string> signalTypeLabelList);

        bool SelectControllerVerificationSignalTypeLabel(int systemId, int controllerId, string signalTypeLabel);

        bool GetSelectedControllerVerificationSignalTypeLabel(int systemId, int controllerId, ref string signalTypeLabel);

        bool GetControllerVerificationParameters(int systemId, int controllerId, string signalTypeLabel, List<TuningParameterProxy> tuningParameters);

        bool GetControllerVerificationRecorderConfigurationId(int systemId, int controllerId, ref string uniqueId);

        bool InitTuningData();

        /// <summary>
        /// errorMsg and reasonMsg are ref strings the implementation may overwrite;
        /// RestoreTuningData uses the same pair.
        /// </summary>
        bool ActivateTuningData(ref string errorMsg, ref string reasonMsg);

        bool RestoreTuningData(ref string errorMsg, ref string reasonMsg);

        /// <summary>
        /// Returns code, reason and solution together through three ref arguments.
        /// </summary>
        bool GetTuningError(ref int code, ref string reason, ref string solution);
    }
}
