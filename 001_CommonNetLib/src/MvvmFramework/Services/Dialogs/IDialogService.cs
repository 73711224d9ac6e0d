using System.Collections.ObjectModel;
using System.Windows;

namespace CommonNetLib.MvvmFramework.Services.Dialogs
{
    public interface IDialogService
    {
        /// <summary>
        /// The dialog windows open at the moment.
        /// </summary>
        ReadOnlyCollection<FrameworkElement> Views { get; }

        /// <summary>
        /// Shows the window mapped to the view model, owned by the owner view model's window.
        /// </summary>
        bool? ShowDialog(object ownerViewModel, object viewModel);
    }
}
