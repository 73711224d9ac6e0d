/*
 * Code-behind that binds a UserDialogViewModel, calls Show on Loaded and Hide on Closed, and
 * closes the window when the view model raises RequestDialogClose.
 */
using CommonNetLib.MvvmFramework.Services;
using CommonNetLib.MvvmFramework.Services.Dialogs;

namespace InstallerBL.Views.Dialogs;

public partial class UserDialogView
{
    // for conventional dialoging
    public UserDialogView(UserDialogViewModel viewModel)
    {
        ServiceLocator.RegisterSingleton<IDialogService, DialogService>();

        InitializeComponent();
        DataContext = viewModel;

        Loaded += (sender, e) => viewModel.Show();
        Closed += (sender, e) => viewModel.Hide();

        // The Closed handler also calls Hide, so Hide runs twice on this path.
        viewModel.RequestDialogClose += (sender, args) =>
        {
            viewModel.Hide();
            Close();
        };
    }
}
