/*
 * A mounting-position entry whose label is read from the shared theme resources under the fallback
 * key; ParameterValue is left at its default of 0.
 */
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses
{
    public class FallbackMountingPositionModel : MountingPositionViewModel
    {
        #region Constructor, Destructor

        /// <summary>
        /// base constructor
        /// </summary>
        public FallbackMountingPositionModel()
        {
            // ResourceDictionary is already filled here because the base constructor runs
            // InitResources before this body executes.
            Label = (string)ResourceDictionary[ResourceKeys.LabelFallbackMountingPositionKey];
        }

        #endregion
    }
}
