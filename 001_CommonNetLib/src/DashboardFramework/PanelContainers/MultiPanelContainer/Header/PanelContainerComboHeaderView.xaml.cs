/*
 * Code-behind for a WPF header control built around a combo box. The constructor loads its XAML,
 * and each selection change goes to the command on the DataContext, but only when that context is
 * a PanelContainerComboHeaderViewModel; otherwise the change is dropped.
 */
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.PanelContainers.MultiPanelContainer.Header
{
    public partial class PanelContainerComboHeaderView : UserControl
    {
        public PanelContainerComboHeaderView()
        {
            // Builds the control tree from the paired XAML, so named elements exist only after
            // this call.
            InitializeComponent();
        }                            

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Hands the selection to the header's command, which takes the SelectionChangedEventArgs.
        /// </summary>
        private void OnComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as PanelContainerComboHeaderViewModel)?.ComboSelectionChangedCommand.Execute(e);
        }


    }
}
