/*
 * Code-behind for a WPF control that sets its view model's default expander states from the
 * control's rendered height, both on load and on every data-context change. It also forwards
 * click, value-change and drag events to PanelTemplates helpers that run the commands carried by
 * the sending control.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Panels;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Current.Configuration
{
    /// <summary>
    /// Interaction logic for CurrentControlLoopView.xaml
    /// </summary>
    public partial class CurrentControlLoopView : UserControl
    {
        public CurrentControlLoopView()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            InitExpanderStates(sender as FrameworkElement);   
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            InitExpanderStates(sender as FrameworkElement);   
        }
                
        /// <summary>
        /// Does nothing unless the element is loaded and the data context is a
        /// CurrentControlLoopViewModel, so a data-context change before load is left for OnLoaded
        /// to handle.
        /// </summary>
        private void InitExpanderStates(FrameworkElement frameworkElement)
        {   
            var viewModel = this.DataContext as CurrentControlLoopViewModel;
            if (frameworkElement != null
                && viewModel != null)
            {
                if (frameworkElement.IsLoaded)
                {
                    // ActualHeight is meaningful only after layout. A height of 600 gives
                    // isStartExpanded true, and 595 or less gives false; the other two arguments
                    // are always true.
                    bool isStartExpanded = frameworkElement.ActualHeight > 595;
                    viewModel.InitDefaultExpansion(
                        isStartExpanded,
                        true,
                        true);
                }
            }
        }

        /// <summary>
        /// The manual dimensioning and stiffness commands take the event args; each command sits in
        /// the Tag of its control, the slider drag commands in the slider's DataContext.
        /// </summary>
        private void OnCommandClick(object sender, RoutedEventArgs e)
        {
            PanelTemplates.ExecuteTagCommand(sender, e);
        }

        private void OnCommandValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            PanelTemplates.ExecuteTagCommand(sender, e);
        }

        private void OnCommandDrag(object sender, RoutedEventArgs e)
        {
            PanelTemplates.ExecuteDragCommand(sender, e);
        }
    }
}
