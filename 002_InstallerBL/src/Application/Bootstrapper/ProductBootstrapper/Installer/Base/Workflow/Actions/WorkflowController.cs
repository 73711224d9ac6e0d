/*
 * Drives one bootstrapper engine through the detect, plan and apply phases by attaching handlers
 * to the engine's events, then polling shared completion flags until each phase finishes or times
 * out. Detect() subscribes before it starts detection and then blocks. Plan() attaches the plan
 * handlers and asks the engine to plan. These handlers copy each package's and feature's chosen
 * state from the engine's package list into the event arguments. When planning completes, the plan
 * handlers are swapped for the apply handler and InstallationStarting is raised. Apply completion
 * stores the engine's status in FinalResult, sets ApplyComplete and forwards the event to
 * ApplyCompleteEvent subscribers.
 */
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Interfaces.Bootstrapper;
using InstallerNetLib.CustomActions;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Helpers.Registry;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Diagnostics;
using System.Reflection;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Base.Workflow.Actions
{
    /// <summary>
    /// Derived controllers use the protected flags, waiters and lazily built helpers to sequence an
    /// install or uninstall against the engine.
    /// </summary>
    public class WorkflowController
    {
        #region Fields

        private readonly IInstallerEngineController _engine;

        /// <summary>
        /// Created on first use through the virtual CreateCustomActionsHelper, so a subclass can
        /// supply its own helper.
        /// </summary>
        private CustomActionsHelper _customActionsHelper;

        private RegistryUseCaseInfo _registryUseCaseInfo;
        private RequestFileSerializer _requestFileSerializer;
        #endregion Fields

        #region Constructors

        public WorkflowController(IInstallerEngineController engine)
        {
            _engine = engine;
        }

        #endregion Constructors

        #region Methods

        #region Methods Event Registering

        /// <summary>
        /// Raised once planning has finished and the apply handler is already attached.
        /// </summary>
        public event EventHandler InstallationStarting;

        public event EventHandler<ApplyCompleteEventArgs> ApplyCompleteEvent;

        /// <summary>
        /// Replaces the engine's proposed feature state with the state stored on the matching
        /// feature in the engine's package list; if no feature matches, the proposal is left as it
        /// was and only logged.
        /// </summary>
        private void OnPlanMsiFeature(object sender, PlanMsiFeatureEventArgs e)
        {
            // Exceptions are logged and swallowed so a failure while looking up a feature does not
            // escape into the engine's callback.
            try
            {
                var msiFeature = BundlePackageHelper.FindFeature(_engine.Packages, e.PackageId, e.FeatureId);
                if (msiFeature != null)
                {
                    LogMessagePlanMsiFeature(MethodBase.GetCurrentMethod()?.Name, e, msiFeature.State);
                    // The old state is logged before this assignment, so the log line shows both
                    // the engine's proposal and the replacement.
                    e.State = msiFeature.State;
                }
                else
                {
                    LogMessagePlanMsiFeatureNotFound(MethodBase.GetCurrentMethod()?.Name, e);
                }
            }
            catch (Exception exception)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, exception);
            }
        }

        private void OnPlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
        {
            try
            {
                var msiPackage = BundlePackageHelper.FindPackage(_engine.Packages, e.PackageId);
                if (msiPackage != null)
                {
                    LogMessagePlanPackageBegin(MethodBase.GetCurrentMethod()?.Name, e, msiPackage.State);
                    // Only PackageState.Present requests the package; every other stored state,
                    // such as Absent or Cached, is planned as Absent.
                    e.State = msiPackage.State == PackageState.Present
                        ? RequestState.Present
                        : RequestState.Absent;
                }
                else
                {
                    LogMessagePlanPackageBeginNotFound(MethodBase.GetCurrentMethod()?.Name, e);
                }
            }
            catch (Exception exception)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, exception);
            }
        }

        /// <summary>
        /// Hands over from planning to applying: plan handlers are detached, the flag that releases
        /// WaitUntilPlanCompleted is set, and the apply handler is attached before listeners are
        /// told installation is starting, so an apply they begin cannot complete unobserved.
        /// </summary>
        private void OnPlanComplete(object sender, PlanCompleteEventArgs e)
        {
            LogMessageMethodCalledWithStatus(MethodBase.GetCurrentMethod()?.Name, e);
            UnregisterPlanEvents();
            PlanComplete = true;
            RegisterApplyEvents();

            OnInstallationStarting();
        }

        /// <summary>
        /// FinalResult keeps the engine's status code for derived classes to read after
        /// WaitUntilApplyCompleted returns.
        /// </summary>
        protected virtual void OnApplyCompleteEvent(object sender, ApplyCompleteEventArgs e)
        {
            LogMessageMethodCalledWithResultStatus(MethodBase.GetCurrentMethod()?.Name, e);
            UnregisterApplyEvents();
            FinalResult = e.Status;
            // Setting this flag ends the polling loop in WaitUntilApplyCompleted on its next time
            // slice.
            ApplyComplete = true;
            InvokeApplyComplete(sender, e);
        }

        protected void InvokeApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            ApplyCompleteEvent?.Invoke(sender, e);
        }

        private void OnInstallationStarting()
        {
            InstallationStarting?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Clearing the flag first stops a true value left by an earlier detect run from ending the
        /// next wait at once.
        /// </summary>
        protected void RegisterDetectEvents()
        {
            DetectComplete = false;

            _engine.DetectComplete += (s, e) =>
            {
                DetectComplete = true;
            };
        }

        protected void RegisterPlanEvents()
        {
            // Removing a handler that is not attached does nothing in C#, so detaching first keeps
            // repeated calls from attaching each handler twice.
            UnregisterPlanEvents();

            if (_engine != null)
            {
                _engine.RegisterPlanEvents();
                _engine.PlanMsiFeature += OnPlanMsiFeature;
                _engine.PlanPackageBegin += OnPlanPackageBegin;
                _engine.PlanComplete += OnPlanComplete;
            }
        }

        /// <summary>
        /// The handlers are detached before the engine is told to unregister its own plan events,
        /// the reverse of the order used when registering.
        /// </summary>
        protected void UnregisterPlanEvents()
        {
            if (_engine != null)
            {
                _engine.PlanMsiFeature -= OnPlanMsiFeature;
                _engine.PlanPackageBegin -= OnPlanPackageBegin;
                _engine.PlanComplete -= OnPlanComplete;
                _engine.UnregisterPlanEvents();
            }
        }

        protected void RegisterApplyEvents()
        {
            LogMessageMethodCalled(MethodBase.GetCurrentMethod()?.Name);
            // Detaching first keeps OnApplyCompleteEvent from being attached twice, which would
            // run it twice per apply.
            UnregisterApplyEvents();

            if (_engine != null)
            {
                _engine.ApplyComplete += OnApplyCompleteEvent;
                _engine.RegisterApplyCompleteEvent();
            }
        }

        protected void UnregisterApplyEvents()
        {
            if (_engine != null)
            {
                _engine.ApplyComplete -= OnApplyCompleteEvent;
                _engine.UnregisterApplyCompleteEvent();
            }
        }

        /// <summary>
        /// The handler is attached before detection starts, so a detect that finishes quickly still
        /// sets DetectComplete; the call blocks until the flag is set or the detect time limit
        /// passes.
        /// </summary>
        protected void Detect()
        {
            RegisterDetectEvents();
            StartDetecting();
            LogMessageStartWatOnDetectComplete(MethodBase.GetCurrentMethod()?.Name);
            WaitUntilDetectCompleted();
        }

        #endregion Methods Event Registering

        #region Method StartDetecting

        private void StartDetecting()
        {
            _engine.Detect();
        }

        #endregion Method StartDetecting

        #region Waiters
        /// <summary>
        /// Sleeps at least one time slice even if the flag is already set, and returns either when
        /// the flag turns true or once the elapsed time reaches the limit; the caller learns which
        /// only by reading DetectComplete afterwards.
        /// </summary>
        protected void WaitUntilDetectCompleted()
        {
            var timerStart = Stopwatch.StartNew();

            do
            {
                System.Threading.Thread.Sleep(InstallerConstants.TimeSliceInMs);
            } while (!DetectComplete && timerStart.ElapsedMilliseconds < InstallerConstants.MaxDetectWaitTimeInMs);
        }

        /// <summary>
        /// Virtual, with the limit passed in, so each caller chooses how long an apply may run
        /// before the wait gives up.
        /// </summary>
        protected virtual void WaitUntilApplyCompleted(long timeoutInMs)
        {
            var timerStart = Stopwatch.StartNew();

            do
            {
                System.Threading.Thread.Sleep(InstallerConstants.TimeSliceInMs);
            } while (!ApplyComplete && timerStart.ElapsedMilliseconds < timeoutInMs);
        }

        protected void WaitUntilPlanCompleted()
        {
            var timerStart = Stopwatch.StartNew();

            do
            {
                System.Threading.Thread.Sleep(InstallerConstants.TimeSliceInMs);
            } while (!PlanComplete && timerStart.ElapsedMilliseconds < InstallerConstants.MaxProductPlanWaitTimeInMs);
        }

        #endregion Waiters

        #region Methods Creating Helpers

        /// <summary>
        /// Starts plan.
        /// </summary>
        /// <param name="launchAction">The launch action
        /// e.g. LaunchAction.Install for install, LaunchAction.Uninstall for uninstall etc.</param>
        public virtual void Plan(LaunchAction launchAction)
        {
            // The plan handlers must be attached before the engine plans, or its feature and
            // package callbacks would pass through with the engine's own defaults.
            RegisterPlanEvents();

            if (_engine != null)
            {
                // The launch action is given to the engine first and planning is started
                // afterwards with that same action.
                _engine.InstallActions(launchAction);
                _engine.PlanAction(launchAction);
            }
        }

        protected virtual RegistryUseCaseInfo CreateRegistryUseCaseInfo()
        {
            return new RegistryUseCaseInfo();
        }

        public virtual CustomActionsHelper CreateCustomActionsHelper()
        {
            var customActionsHelper = new CustomActionsHelper();

            return customActionsHelper;
        }

        /// <summary>
        /// Returns false without calling anything when there is no engine; otherwise passes on the
        /// engine's answer.
        /// </summary>
        protected bool DeserializeProducts(LaunchAction launchAction)
        {
            var deserialized = false;

            if (_engine != null)
            {
                deserialized = _engine.DeserializeProducts(launchAction);
            }

            return deserialized;
        }
        #endregion Methods Creating Helpers
        #endregion Methods

        #region Properties

        protected IInstallerEngineController Engine
        {
            get { return _engine; }
        }

        protected bool DetectComplete { get; set; }
        protected bool ApplyComplete { get; set; }
        protected bool PlanComplete { get; set; }
        protected int FinalResult { get; set; }
        protected bool IsBundleInstalled
        {
            get { return _engine.IsBundleInstalled; }
        }

        protected RegistryUseCaseInfo RegistryUseCaseInfo
        {
            // Built on first read through the virtual factory and then reused for the lifetime of
            // the controller.
            get { return _registryUseCaseInfo ?? (_registryUseCaseInfo = CreateRegistryUseCaseInfo()); }
        }

        protected RequestFileSerializer RequestFileSerializer
        {
            get
            {
                // Created on first read and reused afterwards; unlike the other helpers, it is not
                // built through an overridable factory.
                if (_requestFileSerializer == null)
                {
                    _requestFileSerializer = new RequestFileSerializer();
                }

                return _requestFileSerializer;
            }
        }

        protected CustomActionsHelper CustomActionsHelper
        {
            get { return _customActionsHelper ?? (_customActionsHelper = CreateCustomActionsHelper()); }
        }
        #region Logging
        private void LogMessagePlanMsiFeature(string methodName, PlanMsiFeatureEventArgs e, FeatureState newFeatureState)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "", string.Format("PackageId = {0} FeatureId = {1} old Status = {2} new State = {3}",
                e.PackageId,
                e.FeatureId, e.State, newFeatureState));
        }

        private void LogMessagePlanMsiFeatureNotFound(string methodName, PlanMsiFeatureEventArgs e)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "", string.Format("PackageId = {0} FeatureId = {1} old Status = {2} FEATURE NOT FOUND",
                e.PackageId,
                e.FeatureId, e.State));
        }

        private void LogMessagePlanPackageBegin(string methodName, PlanPackageBeginEventArgs e, PackageState newPackageState)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "", string.Format("PackageId = {0} old Status = {1} new State = {2}",
                e.PackageId,
                e.State, newPackageState));
        }

        private void LogMessagePlanPackageBeginNotFound(string methodName, PlanPackageBeginEventArgs e)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "", string.Format("PackageId = {0} old Status = {1} PACKAGE NOT FOUND",
                e.PackageId,
                e.State));
        }

        private void LogMessageMethodCalledWithResultStatus(string methodName, ApplyCompleteEventArgs e)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "", string.Format("Status = {0} Restart = {1}",
                                e.Status,
                                e.Restart));
        }

        private void LogMessageMethodCalledWithStatus(string methodName, StatusEventArgs e)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", string.Format("Called. Status = {0}", e.Status));
        }

        private void LogMessageMethodCalled(string methodName)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "", "Called.");
        }

        private void LogMessageStartWatOnDetectComplete(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Bootstrapper WaitUntilDetectCompleted ");
        }

        private void LogException(string methodName, Exception exception)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName), exception);
        }

        #endregion Logging

        /// <summary>
        /// Uses GetType() rather than a fixed type, so log entries name the derived class that is
        /// actually running.
        /// </summary>
        protected string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
        #endregion Methods Helpers
    }
}
