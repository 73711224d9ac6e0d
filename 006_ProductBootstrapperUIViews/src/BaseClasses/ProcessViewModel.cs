using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;

namespace ProductBootstrapperUI.Views.BaseClasses
{
    /// <summary>
    /// A running application that has to be closed before an update.
    /// </summary>
    public class ProcessViewModel : BaseViewModel
    {
        private string _name;

        public ProcessViewModel(IErrorManagerEvents errorManagerEvents) : base(errorManagerEvents)
        {
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
    }
}
