using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CommonNetLib.Controls.Panels.Classes;
using CommonNetLib.Controls.Parameters;

namespace CommonNetLib.DashboardFramework.Panels
{
    /// <summary>
    /// DataTemplates of the panel views; the selection, slider, click and expand commands of the view
    /// models take the event args, which this hands on to the command held in the control's Tag (a
    /// slider's drag: to the drag commands of its DataContext).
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

        private void OnCommandDrag(object sender, RoutedEventArgs e)
        {
            ExecuteDragCommand(sender, e);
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

        /// <summary>
        /// Hands a slider thumb's DragStarted or DragCompleted on to the drag command of the slider's
        /// view model, its DataContext (the Tag holds the ValueChanged command): a drag is written once,
        /// on release.
        /// </summary>
        internal static void ExecuteDragCommand(object sender, RoutedEventArgs e)
        {
            var started = e is DragStartedEventArgs;
            var dataContext = (sender as FrameworkElement)?.DataContext;
            var command = dataContext is ParameterSliderViewModel slider ? (started ? slider.SliderDragStartedCommand : slider.SliderDragCompletedCommand)
                : dataContext is TuningParameterSliderViewModel tuning ? (started ? tuning.SliderDragStartedCommand : tuning.SliderDragCompletedCommand) : null;
            if (command != null && command.CanExecute(e))
            {
                command.Execute(e);
            }
        }
    }
}
