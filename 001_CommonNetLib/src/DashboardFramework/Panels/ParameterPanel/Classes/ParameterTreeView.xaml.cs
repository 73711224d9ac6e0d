/*
 * Wires a parameter tree control to its view model: when a ParameterTreeViewModel becomes the data
 * context it receives the control through InitView, and command selection changes are handed to
 * PanelTemplates.
 */
using System.Windows;
using System.Windows.Controls;

using CommonNetLib.DashboardFramework.Panels.ParameterPanel.Classes;

namespace CommonNetLib.DashboardFramework.Panels.ParameterPanel.Classes
{
    /// <summary>
    /// Interaction logic for ParameterTreeView.xaml
    /// </summary>
    public partial class ParameterTreeView : UserControl
    {
        public ParameterTreeView()
        {
            InitializeComponent();
        }

        #region Event Handlers

        // Automatically called by the attached control's DataContext property is changed
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            // The as cast yields null when the context is cleared or holds another type, so
            // InitView runs only for a real model, once per assignment.
            ParameterTreeViewModel model = args.NewValue as ParameterTreeViewModel;
            if (model != null) model.InitView(this);
        }

        private void OnCommandSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PanelTemplates.ExecuteTagCommand(sender, e);
        }
        #endregion
    }
}
