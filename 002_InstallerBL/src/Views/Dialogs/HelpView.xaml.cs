/*
 * Code-behind that binds a HelpViewModel as the DataContext, calls its Show on Loaded and its Hide
 * on Closed, and closes the window when the view model raises CloseRequested.
 */
using CommonNetLib.MvvmFramework.Services;
using CommonNetLib.MvvmFramework.Services.Dialogs;

namespace InstallerBL.Views.Dialogs;

public partial class HelpView
{
    // for conventional dialoging
    public HelpView(HelpViewModel viewModel)
    {
        ServiceLocator.RegisterSingleton<IDialogService, DialogService>();

        InitializeComponent();
        DataContext = viewModel;

        Loaded += (sender, e) => viewModel.Show();
        Closed += (sender, e) => viewModel.Hide();

        // Hide runs before Close, and Close then raises Closed, so the view model's Hide is called
        // a second time.
        viewModel.CloseRequested += (sender, args) =>
        {
            viewModel.Hide();
            Close();
        };
    }
}
