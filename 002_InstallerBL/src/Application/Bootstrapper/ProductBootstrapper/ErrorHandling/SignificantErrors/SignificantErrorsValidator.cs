using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.SignificantErrors
{
    /// <summary>
    /// Purpose of this class is to verify if an event args is significant for error validation
    /// If an event args is significant -> it must be verified for finding a possible error
    /// If an event args is not significant -> it must be ignored for finding a possible error
    /// </summary>
    internal class SignificantErrorsValidator
    {
        public SignificantErrorsValidator(LaunchAction action, EventArgs args)
        {
            CommandAction = action;
            EventArgs = args;
        }
        
        public EventArgs EventArgs { get; set; }
        public LaunchAction CommandAction { get; set; }

        /// <summary>
        /// Only completion events can be significant. Cache events also depend on their result and
        /// on the launch action.
        /// </summary>
        public bool IsSignificant => IsPlanCompleteSignificant() || IsDetectCompleteSignificant() || 
                                     IsCacheAcquireCompleteSignificant() || IsCacheVerifyCompleteSignificant() ||  
                                     IsExecuteCompleteSignificant() || IsApplyCompleteSignificant();

        private bool IsPlanCompleteSignificant() => EventArgs is PlanCompleteEventArgs;
        private bool IsDetectCompleteSignificant() => EventArgs is DetectCompleteEventArgs;
        
        /// <summary>
        /// Ignore and TryAgain mean the engine will carry on or retry, so the event is not treated
        /// as a final failure. Acquire events count only for Layout and Install.
        /// </summary>
        private bool IsCacheAcquireCompleteSignificant() => EventArgs is CacheAcquireCompleteEventArgs cacheAcquireCompleteEventArgs && 
                                                          cacheAcquireCompleteEventArgs.Result != Result.Ignore &&
                                                          cacheAcquireCompleteEventArgs.Result != Result.TryAgain && 
                                                          (CommandAction == LaunchAction.Layout || CommandAction == LaunchAction.Install);

        /// <summary>
        /// Verify events count only for Layout.
        /// </summary>
        private bool IsCacheVerifyCompleteSignificant() => EventArgs is CacheVerifyCompleteEventArgs cacheVerityCompleteEventArgs && 
                                                        cacheVerityCompleteEventArgs.Result != Result.Ignore &&
                                                        cacheVerityCompleteEventArgs.Result != Result.TryAgain &&
                                                        CommandAction == LaunchAction.Layout;
        
        private bool IsExecuteCompleteSignificant() => EventArgs is ExecuteCompleteEventArgs;
        private bool IsApplyCompleteSignificant() => EventArgs is ApplyCompleteEventArgs;
    }
}
