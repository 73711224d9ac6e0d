/*
 * Relays mapping-restored notifications up a tree of rows: AddRow wires each child's
 * ParameterMappingRestored event to this row's handler, which raises this row's own event with the
 * same arguments. A RestoreParameterMapping call on any row therefore reaches the subscribers of
 * every ancestor, with the originating row passed as the first argument.
 */
using System;
using CommonNetLib.Controls.TreeGridCtrl;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Events;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Mapping
{
    public class PdoTreeGridRowModel : TreeGridRowModel
    {
        public event Action<TreeGridRowModel, MappedParameterEventArgs> ParameterMappingRestored;

        public override bool AddRow(TreeGridRowModel rowModel, bool expanded)
        {
            // A non-null row that is not a PdoTreeGridRowModel makes this cast throw
            // InvalidCastException before base.AddRow runs.
            if(rowModel != null)
            {
                ((PdoTreeGridRowModel)rowModel).ParameterMappingRestored += OnParameterMappingRestored;
            }

            return base.AddRow(rowModel, expanded);
        }

        protected bool RestoreParameterMapping(MappedParameterEventArgs rowModel)
        {
            OnParameterMappingRestored(this, rowModel);
            return true;
        }

        protected virtual void OnParameterMappingRestored(TreeGridRowModel parentRowModel, MappedParameterEventArgs childRowModel)
        {
            if(parentRowModel != null)
            {
                ParameterMappingRestored?.Invoke(parentRowModel, childRowModel);
            }
        }
    }
}
