/*
 * Chooses the content template for a digital input row: the touch-probe template when the item's
 * functionality parameter value maps to TouchProbe, the none template in every other case. Each
 * selection also subscribes handlers to the item and to its parent. When the parent raises
 * SelectedInput or the item raises Functionality, the container's selector is reset so WPF calls
 * SelectTemplate again for that container.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalInputs.Definitions;
using System.ComponentModel;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalInputs.Classes
{
    public class DigitalInputFunctionalityTemplateSelector : DataTemplateSelector
    {
        #region Definitions

        public DataTemplate NoneDataTemplate { get; set; }
        public DataTemplate TouchProbeDataTemplate { get; set; }

        #endregion Definitions

        #region Overrides

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Null items, items of another type and items without a digital input all fall back to
            // this template.
            DataTemplate dataTemplate = NoneDataTemplate;

            DigitalInputSelectionItem selectionItem = item as DigitalInputSelectionItem;
            if (selectionItem != null && selectionItem.DigitalInput != null)
            {
                // The hooks are registered before the choice is made, so a later change of input
                // or functionality re-runs this method for the same container.
                ForceContainerRefresh(container, selectionItem);

                DigitalInputPredefinedFunctionality predefinedFunctionality = selectionItem.PredefinedFunctionality;

                if (predefinedFunctionality == DigitalInputPredefinedFunctionality.TouchProbe)
                {
                    dataTemplate = TouchProbeDataTemplate;
                }
            }

            return dataTemplate;
        }

        #endregion Overrides
        
        #region Helper Methods

        /// <summary>
        /// Both handlers of a call are removed the first time either one fires, so every
        /// SelectTemplate call leaves at most one pending handler of each kind rather than piling
        /// them up.
        /// </summary>
        private void ForceContainerRefresh(DependencyObject container, DigitalInputSelectionItem selectionItem)
        {
            PropertyChangedEventHandler onSelectionChanged = null;
            PropertyChangedEventHandler onFunctionalityChanged = null;
            // Both handlers start as null so that each lambda can refer to the other when it
            // unsubscribes.
            onSelectionChanged = (o, args) =>
            {
                if (args.PropertyName == "SelectedInput")
                {
                    selectionItem.Parent.PropertyChanged -= onSelectionChanged;
                    selectionItem.PropertyChanged -= onFunctionalityChanged;

                    // The container is cast without a check, so this selector is only meant for
                    // use inside a ContentPresenter.
                    ContentPresenter contentPresenter = (ContentPresenter)container;
                    // Assigning the same selector again would not count as a property change, so
                    // clearing it first makes WPF select the template anew.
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
            selectionItem.PropertyChanged += onFunctionalityChanged;
        }

        #endregion Helper Methods
    }
}
