/*
 * Diagnostics control: initialise, start and stop a test set, enable or disable a test inside a
 * test unit, select a failure reaction by index, and fetch the configuration, test-set and
 * active-failure proxies through ref. StartTestSet and StopTestSet return void.
 */
using System;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.Interfaces
{
    public interface IDiagnosticsManagerProxyCallback
    {
        bool InitTestSet();
        void StartTestSet();
        void StopTestSet();
        bool EnableTest(UInt32 testUnit, Int32 test);
        bool DisableTest(UInt32 testUnit, Int32 test);

        bool SelectFailureReaction(UInt32 failureIndex);

        bool GetSystemConfiguration(ref SystemConfiguration.DiagnosticsSystemConfigurationProxy systemConfiguration);
        bool GetTestSet(ref Set.DiagnosticsSetProxy testSet);
        bool GetActiveFailureSet(ref Failure.DiagnosticsFailureSetProxy failureSet);
        bool IsDiagnosticsAvailable();
    }
}
