using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CommonNetLib.DashboardFramework.Panels
{
    /// <summary>
    /// DataTemplates of the panel views; the selection, slider, click and expand commands of the view
    /// models take the event args, which this hands on to the command held in the control's Tag.
    /// </summary>
    public partial class PanelTemplates
    {
        public PanelTemplates()
        {
            InitializeComponent();
        }

        private void OnCommandSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ExecuteTagCommand(sender, e);
        }

        private void OnCommandValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ExecuteTagCommand(sender, e);
        }

        private void OnCommandClick(object sender, RoutedEventArgs e)
        {
            ExecuteTagCommand(sender, e);
        }

        /// <summary>
        /// Only an expander the user opens runs its command; the expansion its binding makes while
        /// the template loads does not.
        /// </summary>
        private void OnCommandExpanded(object sender, RoutedEventArgs e)
        {
            if ((sender as FrameworkElement)?.IsLoaded == true)
            {
                ExecuteTagCommand(sender, e);
            }
        }

        /// <summary>
        /// Hands the event args on to the command held in the sender's Tag; the views whose view models'
        /// commands take the event args call this from their handlers.
        /// </summary>
        internal static void ExecuteTagCommand(object sender, RoutedEventArgs e)
        {
            if ((sender as FrameworkElement)?.Tag is ICommand command && command.CanExecute(e))
            {
                command.Execute(e);
            }
        }
    }
}
