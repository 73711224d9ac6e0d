/*
 * Presents the Burn engine to the bootstrapper applications: its variables, the command it was
 * started with, its detect, plan and apply steps, and the notifications each step raises. Most
 * engine notifications are plain events. The completions of detect, plan and apply are reached
 * through paired subscribe and unsubscribe methods instead. String variables are reachable both
 * through StringVariables and through GetBurnVariable and SetBurnVariable.
 */
using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerInterfacesNetLib.WindowsInstaller
{
    /// <summary>
    /// The bootstrapper applications' view of the Burn engine and its events.
    /// </summary>
    public interface IInstallEngineWrapper
    {
        /// <summary>
        /// Typed views of the engine's variables, looked up by name; Contains tells whether a name
        /// exists before it is read.
        /// </summary>
        IEngineVariables<Version> VersionVariables { get; }
        IEngineVariables<string> StringVariables { get; }
        Command Command { get; }
        /// <summary>
        /// CommandAction uses the engine's LaunchAction type, while UiLevel and BundleAction use
        /// this library's enums that mirror Burn's variables.
        /// </summary>
        LaunchAction CommandAction { get; }
        string OriginalSource { get; }
        string OriginalSourceFolder { get; }
        /// <summary>
        /// Unlike the other engine properties, the layout folder can also be set.
        /// </summary>
        string WixBundleLayoutDirectory { get; set; }
        WixBundleUILevel UiLevel { get; }
        WixBundleAction BundleAction { get; }
        bool IsAdminMode { get; }
        bool IsEmbeddedMode { get; }

        /// <summary>
        /// The remaining notifications are ordinary events; detect, plan and apply completion are
        /// not among them.
        /// </summary>
        event EventHandler<EventArgs> WixEvent;
        event EventHandler<ProgressEventArgs> Progress;
        event EventHandler<DetectBeginEventArgs> DetectBegin;
        event EventHandler<DetectPackageCompleteEventArgs> DetectPackageComplete;
        event EventHandler<DetectMsiFeatureEventArgs> DetectMsiFeature;
        event EventHandler<DetectRelatedBundleEventArgs> DetectRelatedBundle;
        event EventHandler<ResolveSourceEventArgs> ResolveSource;
        event EventHandler<ErrorEventArgs> Error;
        event EventHandler<PlanMsiFeatureEventArgs> PlanMsiFeature;
        event EventHandler<PlanPackageBeginEventArgs> PlanPackageBegin;
        event EventHandler<CacheAcquireProgressEventArgs> CacheAcquireProgress;
        event EventHandler<CacheAcquireCompleteEventArgs> CacheAcquireComplete;
        event EventHandler<CachePackageCompleteEventArgs> CachePackageComplete;
        event EventHandler<CacheVerifyCompleteEventArgs> CacheVerifyComplete;
        event EventHandler<CacheCompleteEventArgs> CacheComplete;
        event EventHandler<ApplyBeginEventArgs> ApplyBegin;
        event EventHandler<ExecuteMsiMessageEventArgs> ExecuteMsiMessage;
        event EventHandler<ExecuteProgressEventArgs> ExecuteProgress;
        event EventHandler<ExecutePackageBeginEventArgs> ExecutePackageBegin;
        event EventHandler<ExecutePackageCompleteEventArgs> ExecutePackageComplete;

        void Init();
        /// <summary>
        /// Each phase completion has its own subscribe and unsubscribe pair, so a handler can be
        /// attached for one run of a phase and removed afterwards.
        /// </summary>
        void SubscribeToDetectComplete(EventHandler<DetectCompleteEventArgs> eventHandler);
        void UnsubscribeToDetectComplete(EventHandler<DetectCompleteEventArgs> eventHandler);
        void SubscribeToPlanComplete(EventHandler<PlanCompleteEventArgs> eventHandler);
        void UnsubscribeToPlanComplete(EventHandler<PlanCompleteEventArgs> eventHandler);
        void SubscribeToApplyComplete(EventHandler<ApplyCompleteEventArgs> eventHandler);
        void UnsubscribeToApplyComplete(EventHandler<ApplyCompleteEventArgs> eventHandler);
        void Detect();
        /// <summary>
        /// Plan takes the launch action to plan for; Apply takes the window handle that the engine
        /// uses as its parent window.
        /// </summary>
        void Plan(LaunchAction action);
        void Apply(IntPtr windowHandle);
        void Quit(int exitCode);
        string[] GetCommandLineArgs();
        ICommandLine GetCommandLine();
        /// <summary>
        /// Evaluates a Burn condition string against the engine's variables.
        /// </summary>
        bool EvaluateCondition(string condition);
        void EngineLog(LogLevel level, string message);
        void SetBurnVariable(string variableName, string value);
        string GetBurnVariable(string variableName);
        /// <summary>
        /// Points a package's or container's payload at a file path on the local machine.
        /// </summary>
        void SetLocalSource(string packageOrContainerId, string payloadId, string path);
    }
}
