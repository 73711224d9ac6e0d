using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Interfaces;

namespace ProductBootstrapperUI.Views.BaseClasses
{
    /// <summary>
    /// Base of the view models of the installer window: they reach the bootstrapper manager and the
    /// language manager.
    /// </summary>
    public class InstallerViewViewModel : BaseViewModel
    {
        public InstallerViewViewModel(IErrorManagerEvents errorManagerEvents, IBootstrapperManager bootstrapperManager, ILanguageManager languageManager)
            : base(errorManagerEvents)
        {
            BootstrapperManager = bootstrapperManager;
            LanguageManager = languageManager;
        }

        protected IBootstrapperManager BootstrapperManager { get; }

        protected ILanguageManager LanguageManager { get; }

        protected void ResetErrorManager()
        {
            BootstrapperManager?.ResetErrorManager();
        }

        public virtual void Show()
        {
        }
    }
}
