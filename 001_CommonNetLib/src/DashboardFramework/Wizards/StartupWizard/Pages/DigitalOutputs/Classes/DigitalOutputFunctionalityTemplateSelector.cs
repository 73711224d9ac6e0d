using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalOutputs.SubViews;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalOutputs.Classes
{
    public class DigitalOutputFunctionalityTemplateSelector : DataTemplateSelector
    {
        #region Properties
        public DataTemplate NoneDataTemplate { get; set; }

        public DataTemplate HoldingBrakeDataTemplate { get; set; }

        #endregion

        #region DataTemplateSelector

        /// <summary>
        /// Falls back to NoneDataTemplate for anything that is not a selection item with a
        /// DigitalOutput, and for any function other than holding brake.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var result = NoneDataTemplate;

            var selectedItem = item as DigitalOutputSelectionItem;
            if ((selectedItem != null) && (selectedItem.DigitalOutput != null))
            {
                // Every call adds two one-shot handlers that force this container to select its
                // template again on the next change.
                ForceContainerRefresh(container, selectedItem);

                var newFunctionality = selectedItem.PredefinedFunctionality;
                if (newFunctionality == DigitalOutputSelectionItem.EPredefinedFunctionality.HoldingBrake)
                {
                    result = HoldingBrakeDataTemplate;
                }
            }
            return result;
        }

        private void ForceContainerRefresh(DependencyObject container, DigitalOutputSelectionItem selectionItem)
        {
            // Trigger the template selection when the selected entry
            // from the digital output grid has been changed. The wizard
            // framework triggers this event only once.
            System.ComponentModel.PropertyChangedEventHandler onSelectionChanged = null;
            System.ComponentModel.PropertyChangedEventHandler onFunctionalityChanged = null;
            onSelectionChanged = (o, args) =>
                {
                    // A new selection is made via the DigitalOutput grid --> force an update of the selected page!
                    if (args.PropertyName == "SelectedOutput")
                    {
                        // Both handlers of this registration are removed before refreshing, so
                        // each registration triggers only once; the refresh then calls
                        // SelectTemplate, which registers a new pair.
                        selectionItem.Parent.PropertyChanged -= onSelectionChanged;
                        selectionItem.PropertyChanged -= onFunctionalityChanged;

                        // See http://stackoverflow.com/a/273722
                        var contentPresenter = (ContentPresenter)container;
                        // Setting the same selector again would not re-run template selection, so
                        // it is cleared first and then reassigned.
                        contentPresenter.ContentTemplateSelector = null;
                        contentPresenter.ContentTemplateSelector = this;
                    }
                };

            selectionItem.Parent.PropertyChanged += onSelectionChanged;

            // Trigger the template selection when the functionality of the underlying
            // diagram output has been changed. The standard framework only trigger
            // the page view model PropertyChanged event once. Aditionally the
            // functionality is read out time by time. If the value has been
            // changed after the wizard page has been assigned to the controller the
            // view is not updated with a new sub view.
            onFunctionalityChanged = (o, args) =>
                {
                    // The function selection should
                    // be changable at runtime.  If the inner model (it needs two clicks)
                    // has been pressed the full wizard selection must be updated
                    // so that the new function is shown when the cell editor
                    // is closed again.
                    if (args.PropertyName == "Functionality")
                    {
                        // Both handlers are removed before the refresh, as in the selection handler,
                        // so that handlers do not pile up on the item or the grid.
                        selectionItem.PropertyChanged -= onFunctionalityChanged;
                        selectionItem.Parent.PropertyChanged -= onSelectionChanged;

                        // See http://stackoverflow.com/a/273722
                        var contentPresenter = (ContentPresenter)container;
                        contentPresenter.ContentTemplateSelector = null;
                        contentPresenter.ContentTemplateSelector = this;
                    }
                };

            selectionItem.PropertyChanged += onFunctionalityChanged;
        }

        #endregion
    }
}
