/*
 * Holds two slash-separated path strings for the controller and axis dashboard parameter panel
 * containers as shared static fields, not constants.
 */
namespace CommonNetLib.ManagedProxy.UserLevelManager.Definitions
{
    public class UserLevelManagerDefinitions

    {
        #region Publics
        public static string FunctionDataControllerDashboardParameterPanel = "controllerDashboard/panelContainerList/parameterPanelContainer";
        public static string FunctionDataAxisDashboardParameterPanel = "axisDashboard/panelContainerList/parameterPanelContainer";


        #endregion
    }
}
