/*
 * Code-behind for a WPF wizard view based on WizardView; its only logic loads the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Content
{
    public partial class CanWizardContentView : WizardView
    {

        #region Constructors
        public CanWizardContentView()
        {
            // Builds the controls declared in the XAML; without it the view shows nothing.
            InitializeComponent();
        }
        #endregion
    }
}
