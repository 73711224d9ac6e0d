/*
 * Code-behind for a WPF wizard content view derived from WizardContentView; construction only
 * loads its XAML markup, so any layout comes from that markup and the base class.
 */
using System.Windows;
using System.Windows.Threading;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Content;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Content
{
    /// <summary>
    ///     Interaction logic for CanWizardPageContentView.xaml
    /// </summary>
    public partial class CanWizardPageContentView : WizardContentView
    {
        #region Constructors
        public CanWizardPageContentView()
        {
            // Must run before any named XAML element is used, since those fields stay null until
            // this call builds the tree.
            InitializeComponent();
        }
        #endregion 
    }
}
