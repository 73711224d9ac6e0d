/*
 * A mounting-position entry meaning "no mounting position". Its label comes from the theme
 * resources and its parameter value is 0. It can optionally be tied to a parameter model.
 */
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses
{
    public class NoneMountingPositionModel : MountingPositionViewModel
    {
        #region Constructor, Destructor

        /// <summary>
        /// base constructor
        /// </summary>
        public NoneMountingPositionModel()
        {
            Label = (string)ResourceDictionary[ResourceKeys.LabelNoneMountingPositionKey];
            ParameterValue = 0;
        }

        /// <summary>
        /// Chaining to the parameterless constructor sets the label and the value of 0 before the
        /// parameter model is attached.
        /// </summary>
        public NoneMountingPositionModel(IParameterModel paremeterModel) : this()
        {
            ParameterModel = paremeterModel;
        }

        #endregion
    }
}
