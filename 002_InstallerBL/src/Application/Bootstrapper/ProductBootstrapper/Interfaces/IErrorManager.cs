using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces
{
    /// <summary>
    /// Collects engine and application errors and hands them to the subscribed end point.
    /// </summary>
    public interface IErrorManager
    {
        IErrorManagerEvents ErrorManagerEvents { get; }

        IErrorSubscription ErrorSubscription { get; }

        void Reset();

        bool IsActionToBeCanceled(ErrorMessageEventArgs eventArgs, bool isAdminMode);
    }
}
