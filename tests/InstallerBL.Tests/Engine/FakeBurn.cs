using System;
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Data;
using InstallerInterfacesNetLib.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Tests.Engine
{
    /// <summary>
    /// Test double of the Burn engine behind IInstallEngineWrapper: detect, plan and apply raise
    /// Burn's events at once, on the calling thread.
    /// </summary>
    public class FakeBurn : IInstallEngineWrapper
    {
        /// <summary>
        /// The three complete events are held as private delegates because the wrapper exposes them
        /// through Subscribe and Unsubscribe methods rather than as events.
        /// </summary>
        private EventHandler<DetectCompleteEventArgs> _detectComplete;
        private EventHandler<PlanCompleteEventArgs> _planComplete;
        private EventHandler<ApplyCompleteEventArgs> _applyComplete;

        /// <summary>
        /// Backs GetBurnVariable, SetBurnVariable and both typed variable views.
        /// </summary>
        public Dictionary<string, string> Variables { get; } = new Dictionary<string, string>();
        /// <summary>
        /// Maps each package id to the state Detect reports; its keys also drive Plan.
        /// </summary>
        public Dictionary<string, PackageState> Packages { get; } = new Dictionary<string, PackageState>();
        /// <summary>
        /// Filled by Plan with the state each PlanPackageBegin subscriber leaves in the args,
        /// starting from None.
        /// </summary>
        public Dictionary<string, RequestState> Requests { get; } = new Dictionary<string, RequestState>();

        /// <summary>The MSI features of each package, planned after the package.</summary>
        public Dictionary<string, string[]> Features { get; } = new Dictionary<string, string[]>();

        /// <summary>The requested feature states, by "package/feature".</summary>
        public Dictionary<string, FeatureState> FeatureRequests { get; } = new Dictionary<string, FeatureState>();
        /// <summary>
        /// Each Plan call appends its action, so a test can check how often planning ran and with
        /// which action.
        /// </summary>
        public List<LaunchAction> Plans { get; } = new List<LaunchAction>();
        public string[] Arguments { get; set; } = new string[0];
        /// <summary>
        /// The status passed in ApplyCompleteEventArgs; zero unless a test sets it.
        /// </summary>
        public int ApplyStatus { get; set; }
        /// <summary>
        /// Null until Quit is called; after that, the last exit code given.
        /// </summary>
        public int? ExitCode { get; private set; }

        /// <summary>
        /// Each access builds a new view over the same dictionary, so values set through it land in
        /// Variables. Get parses with Version's constructor, which throws on a malformed value, and
        /// the dictionary indexer throws on a missing name.
        /// </summary>
        public IEngineVariables<Version> VersionVariables => new Vars<Version>(Variables, s => new Version(s));
        public IEngineVariables<string> StringVariables => new Vars<string>(Variables, s => s);
        public Command Command => default(Command);
        public LaunchAction CommandAction { get; set; } = LaunchAction.Install;
        public string OriginalSource => string.Empty;
        public string OriginalSourceFolder => string.Empty;
        public string WixBundleLayoutDirectory { get; set; }
        public WixBundleUILevel UiLevel { get; set; } = WixBundleUILevel.None;
        public WixBundleAction BundleAction => WixBundleAction.Install;
        /// <summary>
        /// Only Basic and Full count as admin mode, and only Full counts as embedded.
        /// </summary>
        public bool IsAdminMode => UiLevel == WixBundleUILevel.Basic || UiLevel == WixBundleUILevel.Full;
        public bool IsEmbeddedMode => UiLevel == WixBundleUILevel.Full;

        public event EventHandler<EventArgs> WixEvent;
        public event EventHandler<ProgressEventArgs> Progress;
        public event EventHandler<DetectBeginEventArgs> DetectBegin;
        public event EventHandler<DetectPackageCompleteEventArgs> DetectPackageComplete;
        public event EventHandler<DetectMsiFeatureEventArgs> DetectMsiFeature;
        public event EventHandler<DetectRelatedBundleEventArgs> DetectRelatedBundle;
        public event EventHandler<ResolveSourceEventArgs> ResolveSource;
        public event EventHandler<ErrorEventArgs> Error;
        public event EventHandler<PlanMsiFeatureEventArgs> PlanMsiFeature;
        public event EventHandler<PlanPackageBeginEventArgs> PlanPackageBegin;
        public event EventHandler<PlanPackageCompleteEventArgs> PlanPackageComplete;
        public event EventHandler<CacheAcquireProgressEventArgs> CacheAcquireProgress;
        public event EventHandler<CacheAcquireCompleteEventArgs> CacheAcquireComplete;
        public event EventHandler<CachePackageCompleteEventArgs> CachePackageComplete;
        public event EventHandler<CacheVerifyBeginEventArgs> CacheVerifyBegin;
        public event EventHandler<CacheVerifyCompleteEventArgs> CacheVerifyComplete;
        public event EventHandler<CacheCompleteEventArgs> CacheComplete;
        public event EventHandler<ApplyBeginEventArgs> ApplyBegin;
        public event EventHandler<ExecuteMsiMessageEventArgs> ExecuteMsiMessage;
        public event EventHandler<ExecuteProgressEventArgs> ExecuteProgress;
        public event EventHandler<ExecutePackageBeginEventArgs> ExecutePackageBegin;
        public event EventHandler<ExecutePackageCompleteEventArgs> ExecutePackageComplete;
        public event EventHandler<ExecuteCompleteEventArgs> ExecuteComplete;
        public event EventHandler<ShutdownEventArgs> Shutdown;

        /// <summary>Burn's error callback: like the wrapper, WixEvent first, then Error.</summary>
        public Result RaiseError(ErrorEventArgs e)
        {
            // Handlers subscribed to Error may set Result on the shared args, and that value is
            // what the method returns.
            WixEvent?.Invoke(this, e);
            Error?.Invoke(this, e);
            return e.Result;
        }

        public void Init() { }
        public void SubscribeToDetectComplete(EventHandler<DetectCompleteEventArgs> h) => _detectComplete += h;
        public void UnsubscribeToDetectComplete(EventHandler<DetectCompleteEventArgs> h) => _detectComplete -= h;
        public void SubscribeToPlanComplete(EventHandler<PlanCompleteEventArgs> h) => _planComplete += h;
        public void UnsubscribeToPlanComplete(EventHandler<PlanCompleteEventArgs> h) => _planComplete -= h;
        public void SubscribeToApplyComplete(EventHandler<ApplyCompleteEventArgs> h) => _applyComplete += h;
        public void UnsubscribeToApplyComplete(EventHandler<ApplyCompleteEventArgs> h) => _applyComplete -= h;

        public void Detect()
        {
            // Announces as many packages as Packages holds, then raises one completion per package
            // in dictionary order, each with status 0.
            DetectBegin?.Invoke(this, new DetectBeginEventArgs(false, Packages.Count));
            foreach (var package in Packages)
            {
                DetectPackageComplete?.Invoke(this, new DetectPackageCompleteEventArgs(package.Key, 0, package.Value));
            }

            // A zero status marks the detection as successful.
            _detectComplete?.Invoke(this, new DetectCompleteEventArgs(0));
        }

        public void Plan(LaunchAction action)
        {
            Plans.Add(action);
            foreach (var package in Packages.Keys)
            {
                // Each package starts at RequestState.None; whatever a subscriber writes into
                // e.State is recorded.
                var e = new PlanPackageBeginEventArgs(package, RequestState.None);
                PlanPackageBegin?.Invoke(this, e);
                Requests[package] = e.State;
                // A package without an entry in Features plans no features.
                foreach (var feature in Features.TryGetValue(package, out var features) ? features : new string[0])
                {
                    // Feature requests start as Unknown and are recorded under package/feature,
                    // for example PKG_Core/Main.
                    var f = new PlanMsiFeatureEventArgs(package, feature, FeatureState.Unknown);
                    PlanMsiFeature?.Invoke(this, f);
                    FeatureRequests[package + "/" + feature] = f.State;
                }
            }

            // Completion comes after all packages and their features, with status zero.
            _planComplete?.Invoke(this, new PlanCompleteEventArgs(0));
        }

        public void Apply(IntPtr windowHandle)
        {
            ApplyBegin?.Invoke(this, new ApplyBeginEventArgs());
            // No cache or execute events are raised, only begin and complete; the complete event
            // carries ApplyStatus and no restart.
            _applyComplete?.Invoke(this, new ApplyCompleteEventArgs(ApplyStatus, ApplyRestart.None));
        }

        /// <summary>
        /// Records the code instead of ending the process.
        /// </summary>
        public void Quit(int exitCode) => ExitCode = exitCode;
        public string[] GetCommandLineArgs() => Arguments;
        public ICommandLine GetCommandLine() => new CommandLine(Arguments);
        /// <summary>
        /// Every condition evaluates as true.
        /// </summary>
        public bool EvaluateCondition(string condition) => true;
        public void EngineLog(LogLevel level, string message) { }
        public void SetBurnVariable(string variableName, string value) => Variables[variableName] = value;
        /// <summary>
        /// A missing variable reads as an empty string here, whereas the typed views throw.
        /// </summary>
        public string GetBurnVariable(string variableName) => Variables.TryGetValue(variableName, out var value) ? value : string.Empty;
        public void SetLocalSource(string packageOrContainerId, string payloadId, string path) { }

        /// <summary>
        /// Typed view that stores each value as its ToString text and parses it back on read with
        /// the given function.
        /// </summary>
        private class Vars<T> : IEngineVariables<T>
        {
            private readonly Dictionary<string, string> _values;
            private readonly Func<string, T> _parse;

            public Vars(Dictionary<string, string> values, Func<string, T> parse)
            {
                _values = values;
                _parse = parse;
            }

            public T this[string name] { get => Get(name); set => Set(name, value); }
            public T Get(string name) => _parse(_values[name]);
            /// <summary>
            /// Set overwrites an existing entry, and Add calls Set, so adding a name twice replaces
            /// the value.
            /// </summary>
            public void Set(string name, T value) => _values[name] = value.ToString();
            public bool Contains(string name) => _values.ContainsKey(name);
            public void Add(string name, T value) => Set(name, value);
        }
    }
}
