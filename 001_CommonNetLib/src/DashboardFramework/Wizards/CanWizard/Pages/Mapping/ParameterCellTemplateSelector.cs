/*
 * Picks the DataTemplate for a grid cell from the runtime type of the bound item and, as a side
 * effect, sets cells bound to a PdoParameterModel to semi-bold. The checks run in a fixed order:
 * CobId edit first, then edit, combo and slider items, which fall back to ReadOnlyDataTemplate
 * when not writable, then plain strings, then boolean items. An item matching none of these gets
 * null. Each template comes from the matching property, so an unassigned property also yields null
 * for its case.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Controls;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.BaseClasses;


namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Mapping
{
    /// <summary>
    /// Utilized by the DeviceCommisioning and the PdoMapping UserPage
    /// This class selects the correct DataTemplate
    /// </summary>
    public class ParameterCellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CobIdEditDataTemplate { get; set; }
        public DataTemplate EditDataTemplate { get; set; }
        public DataTemplate ComboDataTemplate { get; set; }
        public DataTemplate SliderDataTemplate { get; set; }
        public DataTemplate ReadOnlyDataTemplate { get; set; }
        public DataTemplate ReadOnlyTextDataTemplate { get; set; }
        public DataTemplate BooleanDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate dataTemplate = null;

            var parameter = item as ParameterViewModelBase;
            var booleanVM = item as BooleanViewModel;
            // This type is tested before the ParameterEditViewModel branch, so such an item always
            // gets CobIdEditDataTemplate.
            var cobIdEditViewModel = item as CobIdParameterEditViewModel;

            var element = container as DataGridCell;
            // The cell style is updated on every call, before and regardless of which template is
            // chosen.
            UpdateGridCellStyle(element);

            if (cobIdEditViewModel != null)
            {
                dataTemplate = CobIdEditDataTemplate;
            }
            else if (item is ParameterEditViewModel)
            {
                // The IsWritable flag decides between editable and read-only; for example, a
                // non-writable edit item gets ReadOnlyDataTemplate.
                dataTemplate = parameter.IsWritable ? EditDataTemplate : ReadOnlyDataTemplate;
            }
            else if (item is ParameterComboViewModel)
            {
                dataTemplate = parameter.IsWritable ? ComboDataTemplate : ReadOnlyDataTemplate;
            }
            else if (item is ParameterSliderViewModel)
            {
                dataTemplate = parameter.IsWritable ? SliderDataTemplate : ReadOnlyDataTemplate;
            }
            else if (item is string)
            {
                dataTemplate = ReadOnlyTextDataTemplate;
            }
            else if (booleanVM != null)
            {
                dataTemplate = BooleanDataTemplate;
            }

            // Stays null when no branch matched.
            return dataTemplate;
        }

        private void UpdateGridCellStyle(DataGridCell dataGridCell)
        {
            if (IsPdoParameterCell(dataGridCell))
            {
                SetFontWeightToSemiBold(dataGridCell);
            }
        }

        private bool IsPdoParameterCell(DataGridCell dataGridCell)
        {
            bool result = false;

            // A container that is not a DataGridCell arrives here as null and is left unchanged.
            if (dataGridCell != null && dataGridCell.DataContext is PdoParameterModel)
            {
                result = true;
            }

            return result;
        }

        private void SetFontWeightToSemiBold(DataGridCell dataGridCell)
        {
            if (dataGridCell != null)
            {
                dataGridCell.FontWeight = FontWeights.SemiBold;
            }
        }
    }
}
