/*
 * Picks the template for an analog-input row from the item's PredefinedFunctionality.
 * SetCurrentValue and SetVelocityValue get their own templates. Any other value, a
 * non-AnalogInputSelectionItem, or an item without an AnalogInput gets NoneDataTemplate. For an
 * item with an AnalogInput it also subscribes one-shot handlers, so a later parent "SelectedInput"
 * or item "Functionality" change makes WPF run this selector again.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.Themes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogInputs.SubViews;
using CommonNetLib.DashboardFramework.Controls.AnalogInput;
using System.ComponentModel;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogInputs.Classes
{
    /// <summary>
    /// The three template properties are assigned by whoever creates the selector. An unassigned
    /// one yields null for its case.
    /// </summary>
    public class AnalogInputFunctionalityTemplateSelector : DataTemplateSelector
    {
         #region Automatic Properties

        public DataTemplate NoneDataTemplate
        {
            get;
            set;
        }
        public DataTemplate SetCurrentValueDataTemplate
        {
            get;
            set;
        }
        public DataTemplate SetVelocityValueDataTemplate
        {
            get;
            set;
        }



        #endregion
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Default returned for every case the switch below does not override.
            DataTemplate dataTemplate = NoneDataTemplate;

            AnalogInputSelectionItem analogInputSelectionItem = item as AnalogInputSelectionItem;
            if (analogInputSelectionItem != null)
            {
                if (analogInputSelectionItem.AnalogInput != null)
                {
                    // Subscribes before the switch, so even items that end up with
                    // NoneDataTemplate get a refresh when their functionality later changes.
                    ForceContainerRefresh(container, analogInputSelectionItem);

                    switch (analogInputSelectionItem.PredefinedFunctionality)
                    {
                        case AnalogInputSelectionItem.EPredefinedFunctionality.SetCurrentValue:
                            {
                                dataTemplate = SetCurrentValueDataTemplate;
                                break;
                            }
                        case AnalogInputSelectionItem.EPredefinedFunctionality.SetVelocityValue:
                            {
                                dataTemplate = SetVelocityValueDataTemplate;
                                break;
                            }
                    }
                }
            }

            return dataTemplate;
        }

        /// <summary>
        /// Both handlers of a call are removed on the first match of either one, so one selection
        /// pass leaves no lingering subscription; container must be a ContentPresenter or the cast
        /// throws.
        /// </summary>
        private void ForceContainerRefresh(DependencyObject container, AnalogInputSelectionItem selectionItem)
        {
            // Both delegates are declared first so each lambda can unsubscribe the other.
            PropertyChangedEventHandler onSelectionChanged = null;
            PropertyChangedEventHandler onFunctionalityChanged = null;
            onSelectionChanged = (object o, PropertyChangedEventArgs args) =>
            {
                if (args.PropertyName == "SelectedInput")
                {
                    selectionItem.Parent.PropertyChanged -= onSelectionChanged;
                    selectionItem.PropertyChanged -= onFunctionalityChanged;

                    var contentPresenter = (ContentPresenter)container;
                    // Assigning the same selector again would not count as a property change.
                    // Clearing it first makes the ContentPresenter pick its template anew.
                    contentPresenter.ContentTemplateSelector = null;
                    contentPresenter.ContentTemplateSelector = this;
                }
            };
            selectionItem.Parent.PropertyChanged += onSelectionChanged;

            onFunctionalityChanged = (object o, PropertyChangedEventArgs args) =>
            {
                if (args.PropertyName == "Functionality")
                {
                    selectionItem.PropertyChanged -= onFunctionalityChanged;
                    selectionItem.Parent.PropertyChanged -= onSelectionChanged;

                    var contentPresenter = (ContentPresenter)container;
                    // Same clear-and-reassign as above, triggered by a Functionality change
                    // instead of a selection change.
                    contentPresenter.ContentTemplateSelector = null;
                    contentPresenter.ContentTemplateSelector = this;
                }
            };

            selectionItem.PropertyChanged += onFunctionalityChanged;
        }
    }
}
