using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CommonNetLib.DashboardFramework.Panels
{
    /// <summary>
    /// DataTemplates of the panel views; the selection and slider commands of the view models take
    /// the event args, which this hands on to the command held in the control's Tag.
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
