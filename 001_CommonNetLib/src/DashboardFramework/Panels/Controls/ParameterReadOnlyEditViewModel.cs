/*
 * Parameter editor that keeps the base metadata initialization and its result, then always forces
 * IsReadOnly to true.
 */
namespace CommonNetLib.DashboardFramework.Panels.Controls
{
    public class ParameterReadOnlyEditViewModel : ParameterEditWithoutContextMenuViewModel
    {
        protected override bool InitModelMetaData()
        {
            bool isOk = base.InitModelMetaData();
            IsReadOnly = true;
            return isOk;
        }
    }
}
