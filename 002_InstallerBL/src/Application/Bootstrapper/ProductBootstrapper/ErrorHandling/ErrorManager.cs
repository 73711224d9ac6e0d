/*
 * Owns the error-handling pieces for one install engine wrapper and builds each one on first use.
 * A single ErrorMessageAdapter is created lazily and shared by the subscription object and the
 * events object, so messages raised through the adapter reach both. The events object is
 * registered with the adapter on the first read of ErrorManagerEvents. IsActionToBeCanceled weighs
 * a message's own Result against the adapter's default result for the underlying engine event, and
 * returns false when the arguments carry no message.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Adapter;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Subscription;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerInterfacesNetLib.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling
{
    public class ErrorManager : IErrorManager
    {
        private ErrorMessageAdapter? _errorMessageAdapter;
        private IErrorSubscription? _errorSubscription;
        private IErrorManagerEvents? _errorManagerEvents;
        
        public ErrorManager(IInstallEngineWrapper installEngineWrapper)
        {
            InstallEngineWrapper = installEngineWrapper;
        }

        private IInstallEngineWrapper InstallEngineWrapper { get; }
        
        private ErrorMessageAdapter ErrorMessageAdapter => _errorMessageAdapter ??= CreateErrorMessageAdapter();

        public IErrorSubscription ErrorSubscription => _errorSubscription ??= CreateErrorSubscription();

        public IErrorManagerEvents ErrorManagerEvents
        {
            get
            {
                if (_errorManagerEvents == null)
                {
                    _errorManagerEvents = CreateErrorManagerEvents();
                    // Registration happens only inside the null check, so repeated reads never
                    // register the same events object a second time.
                    ErrorMessageAdapter.SubscribeToDravovanEvents(_errorManagerEvents);
                }
                return _errorManagerEvents;
            }
        }
        
        public void Reset()
        {
            ErrorMessageAdapter.Reset();
        }
        
        public bool IsActionToBeCanceled(ErrorMessageEventArgs eventArgs, bool isAdminMode)
        {
            var isActionToBeCanceled = false;
            
            if (eventArgs.ErrorMessage is { } errorMessage)
            {
                // The adapter's default for the original engine event is only a fallback: any
                // message Result other than Ok replaces it, so only Ok defers to the adapter.
                var userResponse = FindUserResponse(eventArgs);
                if (errorMessage.Result != Result.Ok)
                {
                    userResponse = errorMessage.Result;
                }

                isActionToBeCanceled = errorMessage.IsActionToBeCanceled(userResponse, isAdminMode);
            }

            return isActionToBeCanceled;
        }

        private Result FindUserResponse(ErrorMessageEventArgs eventArgs) => ErrorMessageAdapter.FindDefaultResult(eventArgs?.FindOriginalEventArgs());

        /// <summary>
        /// These factories are virtual so a subclass can supply its own adapter, subscription or
        /// events object; the properties above cache whatever they return.
        /// </summary>
        protected virtual ErrorMessageAdapter CreateErrorMessageAdapter() => new(InstallEngineWrapper);

        protected virtual IErrorSubscription CreateErrorSubscription() => new ErrorSubscription(ErrorMessageAdapter);
        
        protected virtual IErrorManagerEvents CreateErrorManagerEvents() => new ErrorManagerEvents(ErrorMessageAdapter);
    }
}
