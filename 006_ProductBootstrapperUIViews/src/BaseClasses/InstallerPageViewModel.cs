/*
 * A page view model whose only state is Visible. Show and Hide set it and raise a property change,
 * so a view bound to Visible shows or hides the page.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Interfaces;

namespace ProductBootstrapperUI.Views.BaseClasses
{
    /// <summary>
    /// A page of the installer window; Show and Hide set Visible.
    /// </summary>
    public class InstallerPageViewModel : InstallerViewViewModel
    {
        private bool _visible;

        public InstallerPageViewModel(IErrorManagerEvents errorManagerEvents, IBootstrapperManager bootstrapperManager, ILanguageManager languageManager)
            : base(errorManagerEvents, bootstrapperManager, languageManager)
        {
        }

        public bool Visible
        {
            get => _visible;
            // The setter raises the change even when the value stays the same, so a second Show
            // notifies again.
            private set
            {
                _visible = value;
                OnPropertyChanged(nameof(Visible));
            }
        }

        public override void Show()
        {
            Visible = true;
        }

        public virtual void Hide()
        {
            Visible = false;
        }
    }
}
