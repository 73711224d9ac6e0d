using System;
using System.Windows;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Dialogs;
using CommonNetLib.DialogViews.BaseClasses.Dialog;

namespace CommonNetLib.DialogViews.RegulationWizard
{
    /// <summary>
    /// View the host shows for the RegulationWizardDialogViewModel it sets as DataContext; the host loads
    /// it through InitializeComponent(langCode). It shows the general tuning error the view model asks for.
    /// </summary>
    public partial class RegulationWizardDialogView : DialogView
    {
        public RegulationWizardDialogView()
        {
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            RegulationWizardDialogViewModel oldViewModel = e.OldValue as RegulationWizardDialogViewModel;
            if (oldViewModel != null)
            {
                oldViewModel.DisplayGenericErrorMessageBox -= OnDisplayGenericErrorMessageBox;
            }

            RegulationWizardDialogViewModel newViewModel = e.NewValue as RegulationWizardDialogViewModel;
            if (newViewModel != null)
            {
                newViewModel.DisplayGenericErrorMessageBox += OnDisplayGenericErrorMessageBox;
            }
        }

        private void OnDisplayGenericErrorMessageBox(object sender, EventArgs e)
        {
            RegulationWizardMessageDialog.ShowErrorGeneralTuning(this, sender as RegulationWizardDialogViewModel);
        }
    }
}
