/*
 * Picks the WPF data template for a sensor selection item from its PredefinedFunctionality. It
 * falls back to NoneDataTemplate for None, for any unlisted value and for any object that is not a
 * SensorSelectionItem. Each selection also hooks the item's Parent and the item itself. A later
 * change of SelectedSensorItem or Functionality then makes the hosting ContentPresenter choose its
 * template again through this selector.
 */
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.Definitions;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.Templates
{
    public class SensorFunctionalityTemplateSelector : DataTemplateSelector
    {
        #region ---------------------------- Properties -------------------------------
        /// <summary>
        /// A template left unset makes SelectTemplate return null for its functionality.
        /// </summary>
        public DataTemplate NoneDataTemplate { get; set; }
        public DataTemplate IncrementalEncoderDataTemplate { get; set; }
        public DataTemplate AnalogIncrementalEncoderDataTemplate { get; set; }
        public DataTemplate SsiEncoderDataTemplate { get; set; }
        public DataTemplate HallSensorsDataTemplate { get; set; }
        #endregion

        #region ----------------------------- Methods ---------------------------------
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate dataTemplate = NoneDataTemplate;

            if (item is SensorSelectionItem selectionItem)
            {
                // Hooks are attached on every call, and both hooks of a call are removed the first
                // time either one fires, so repeated selections do not pile up handlers.
                ForceContainerRefresh(container, selectionItem);

                switch (selectionItem.PredefinedFunctionality)
                {
                    case SensorPredefinedFunctionality.IncrementalEncoder:
                        dataTemplate = IncrementalEncoderDataTemplate;
                        break;
                    case SensorPredefinedFunctionality.AnalogIncrementalEncoder:
                        dataTemplate = AnalogIncrementalEncoderDataTemplate;
                        break;
                    case SensorPredefinedFunctionality.SsiEncoder:
                        dataTemplate = SsiEncoderDataTemplate;
                        break;
                    case SensorPredefinedFunctionality.HallSensors:
                        dataTemplate = HallSensorsDataTemplate;
                        break;
                    default:
                        // For None or any other value, the item's ActiveViewModel is cleared while
                        // the None template is chosen.
                        selectionItem.ActiveViewModel = null;
                        break;
                }
            }

            return dataTemplate;
        }

        private void ForceContainerRefresh(DependencyObject container, SensorSelectionItem selectionItem)
        {
            // Both handlers start as null so that each lambda may refer to the other, which C#
            // definite assignment would otherwise reject for a local assigned later.
            PropertyChangedEventHandler onSelectionChanged = null;
            PropertyChangedEventHandler onFunctionalityChanged = null;
            onSelectionChanged = (o, args) =>
            {
                if (args.PropertyName == "SelectedSensorItem")
                {
                    selectionItem.Parent.PropertyChanged -= onSelectionChanged;
                    selectionItem.PropertyChanged -= onFunctionalityChanged;
                    // The container must be a ContentPresenter, or this cast throws when the hook
                    // fires. Assigning the same selector again would not count as a change, so it
                    // is set to null and back to this to make WPF select a template again.
                    ContentPresenter contentPresenter = (ContentPresenter)container;
                    contentPresenter.ContentTemplateSelector = null;
                    contentPresenter.ContentTemplateSelector = this;
                }
            };

            selectionItem.Parent.PropertyChanged += onSelectionChanged;

            onFunctionalityChanged = (o, args) =>
            {
                if (args.PropertyName == "Functionality")
                {
                    selectionItem.PropertyChanged -= onFunctionalityChanged;
                    selectionItem.Parent.PropertyChanged -= onSelectionChanged;
                    ContentPresenter contentPresenter = (ContentPresenter)container;
                    contentPresenter.ContentTemplateSelector = null;
                    contentPresenter.ContentTemplateSelector = this;
                }
            };

            // This hook does the same refresh when the item itself switches functionality, and it
            // also removes the Parent hook.
            selectionItem.PropertyChanged += onFunctionalityChanged;
        }
        #endregion
    }
}
