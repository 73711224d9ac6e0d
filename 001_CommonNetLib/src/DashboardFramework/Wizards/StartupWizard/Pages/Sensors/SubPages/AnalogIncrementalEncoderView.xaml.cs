/*
 * Code-behind for a WPF user control; its constructor only builds the layout declared in the
 * matching XAML file.
 */
using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages
{
    /// <summary>
    /// Interaction logic for AnalogIncrementalEncoderView.xaml
    /// </summary>
    public partial class AnalogIncrementalEncoderView : UserControl
    {
        public AnalogIncrementalEncoderView()
        {
            // InitializeComponent creates the elements defined in the XAML, so without this call
            // the control shows nothing.
            InitializeComponent();
        }
    }
}
