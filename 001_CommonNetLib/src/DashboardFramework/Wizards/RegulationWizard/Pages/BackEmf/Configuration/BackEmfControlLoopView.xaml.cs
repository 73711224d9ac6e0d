/*
 * Sets the view model's default expander state from the rendered height of the view, recomputing
 * it when the control loads and when its data context changes. Both handlers route to one helper,
 * which acts only once the element is loaded and the data context is a
 * BackEmfControlLoopViewModel, so the two events may arrive in either order.
 */
using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BackEmf.Configuration
{
    /// <summary>
    /// Interaction logic for BackEmfControlLoopView.xaml
    /// </summary>
    public partial class BackEmfControlLoopView : UserControl
    {
        public BackEmfControlLoopView()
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

        private void InitExpanderStates(FrameworkElement frameworkElement)
        {
            BackEmfControlLoopViewModel context = this.DataContext as BackEmfControlLoopViewModel;
            if (frameworkElement != null && context != null && frameworkElement.IsLoaded)
            {
                // The comparison is strict: an ActualHeight of 600 makes isOpen true, while
                // exactly 595 makes it false.
                bool isOpen = frameworkElement.ActualHeight > 595d;
                context.InitDefaultExpansion(isOpen, true, true);
            }
        }
    }
}
