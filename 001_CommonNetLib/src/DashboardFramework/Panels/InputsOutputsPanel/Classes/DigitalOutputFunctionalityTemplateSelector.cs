/*
 * Picks a holding-brake template or a default template for digital output rows, and makes sure the
 * choice is made again when the row's functionality or the table's selected row changes. Each
 * SelectTemplate call for a row attaches one-shot PropertyChanged handlers to the row and to its
 * parent table. When one of these handlers fires, it detaches itself and its partners and then
 * resets the presenter's ContentTemplateSelector. The reset makes WPF call SelectTemplate again,
 * and that call attaches a fresh set of handlers. Items that are not rows get NoneDataTemplate and
 * no handlers.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.Views;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.Classes
{
  public class DigitalOutputFunctionalityTemplateSelector : DataTemplateSelector
  {
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      DataTemplate selectedTemplate = NoneDataTemplate;
      DigitalOutputRowViewModel selectionItem = item as DigitalOutputRowViewModel;
      if (selectionItem != null)
      {
        ForceContainerRefresh(container, selectionItem);
        DigitalOutputRowViewModel.EPredefinedFunctionality functionality = selectionItem.PredefinedFunctionality;
        switch (functionality)
        {
          case DigitalOutputRowViewModel.EPredefinedFunctionality.HoldingBrakeFunctionality:
          case DigitalOutputRowViewModel.EPredefinedFunctionality.InternalHoldingBrakeFunctionality:
            selectedTemplate = HoldingBrakeDataTemplate;
            break;
          default:
            selectedTemplate = NoneDataTemplate;
            break;
        }
      }
      return selectedTemplate;
    }

    private void ForceContainerRefresh(DependencyObject container, DigitalOutputRowViewModel selectionItem)
    {
      // The selection handler is passed on so that a functionality change can remove it as well;
      // otherwise it would stay attached alongside the handlers added by the next selection.
      PropertyChangedEventHandler onSelectionChanged = RefreshSelectionChangedHandler(container, selectionItem);
      RefreshFunctionalityChangedHandler(container, selectionItem, onSelectionChanged);
    }

    private PropertyChangedEventHandler RefreshSelectionChangedHandler(DependencyObject container, DigitalOutputRowViewModel selectionItem)
    {
      PropertyChangedEventHandler onSelectionChanged = null;
      if (selectionItem != null)
      {
        // The handler refers to its own variable, which starts as null, so that it can unsubscribe
        // itself on the first "SelectedRow" change.
        onSelectionChanged =
          (o, args) =>
          {
            if (args.PropertyName == "SelectedRow")
            {
              UiElementViewModel parameterTable = selectionItem.Parent;
              if (parameterTable != null)
              {
                parameterTable.PropertyChanged -= onSelectionChanged;
              }

              ResetContentTemplateSelector(container);
            }
          };

        UiElementViewModel parameterTableViewModel = selectionItem.Parent;
        if (parameterTableViewModel != null)
        {
          parameterTableViewModel.PropertyChanged += onSelectionChanged;
        }
      }

      return onSelectionChanged;
    }

    private void RefreshFunctionalityChangedHandler(DependencyObject container, DigitalOutputRowViewModel selectionItem, PropertyChangedEventHandler onSelectionChanged)
    {
      // Both handlers are declared as null first so that each lambda can capture and detach itself
      // and the other one.
      PropertyChangedEventHandler onFunctionalityChanged = null;
      PropertyChangedEventHandler onRowSelectionChanged = null;
      UiElementViewModel parentTable = selectionItem.Parent;
      onFunctionalityChanged =
        (o, args) =>
        {
          if (args.PropertyName == "Functionality")
          {
            selectionItem.PropertyChanged -= onFunctionalityChanged;
            if (parentTable != null)
            {
              // The reset attaches fresh handlers, so the selection handler attached with this one
              // is removed as well.
              parentTable.PropertyChanged -= onRowSelectionChanged;
              parentTable.PropertyChanged -= onSelectionChanged;
            }
            ResetContentTemplateSelector(container);
          }
        };
      // This handler only detaches; for the same "SelectedRow" change, the reset is done by the
      // handler from RefreshSelectionChangedHandler.
      onRowSelectionChanged =
        (o, args) =>
        {
          if (args.PropertyName == "SelectedRow")
          {
            // The selection change triggers a new template selection, which attaches a fresh handler.
            parentTable.PropertyChanged -= onRowSelectionChanged;
            selectionItem.PropertyChanged -= onFunctionalityChanged;
          }
        };

      selectionItem.PropertyChanged += onFunctionalityChanged;
      if (parentTable != null)
      {
        parentTable.PropertyChanged += onRowSelectionChanged;
      }
    }

    private void ResetContentTemplateSelector(DependencyObject container)
    {
      if (container.Dispatcher.CheckAccess())
      {
        // The container must be a ContentPresenter; any other type throws InvalidCastException.
        ContentPresenter presenter = (ContentPresenter)container;
        // Setting the selector to null and then back to this forces WPF to run template selection
        // again.
        presenter.ContentTemplateSelector = null;
        presenter.ContentTemplateSelector = this;
      }
      else
      {
        // PropertyChanged may be raised off the UI thread, so the reset is sent synchronously to
        // the container's dispatcher, and this method runs again there.
        container.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action<DependencyObject>(ResetContentTemplateSelector), container);
      }
    }

    /// <summary>
    /// Returned for null or non-row items and for every functionality other than the two
    /// holding-brake values.
    /// </summary>
    public DataTemplate NoneDataTemplate
    {
      get;
      set;
    }

    public DataTemplate HoldingBrakeDataTemplate
    {
      get;
      set;
    }
  }
}
