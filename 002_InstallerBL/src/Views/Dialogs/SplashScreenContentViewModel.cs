using System;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;

namespace InstallerBL.Views.Dialogs
{
    /// <summary>
    /// Base of the contents the splash screen and the user dialog show; a content asks its window
    /// to show or hide through ShowParentRequested.
    /// </summary>
    public abstract class SplashScreenContentViewModel : BaseViewModel
    {
        protected SplashScreenContentViewModel(IErrorManagerEvents errorManagerEvents, BaseViewModel parent) : base(errorManagerEvents, parent)
        {
        }

        public event EventHandler<bool> ShowParentRequested;

        protected void OnShowParentRequested(bool show)
        {
            ShowParentRequested?.Invoke(this, show);
        }

        public virtual void Show()
        {
            OnShowParentRequested(true);
        }

        public virtual void Hide()
        {
            OnShowParentRequested(false);
        }
    }
}
