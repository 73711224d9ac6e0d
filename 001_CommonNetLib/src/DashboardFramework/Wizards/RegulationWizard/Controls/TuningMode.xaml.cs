/*
 * WPF user control whose layout is defined by its paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Controls
{
    /// <summary>
    /// Interaction logic for TuningMode.xaml
    /// </summary>
    public partial class TuningMode : UserControl
    {
        public TuningMode()
        {
            // Loads the XAML; named elements stay null until this call runs.
            InitializeComponent();
        }        
    }
}
