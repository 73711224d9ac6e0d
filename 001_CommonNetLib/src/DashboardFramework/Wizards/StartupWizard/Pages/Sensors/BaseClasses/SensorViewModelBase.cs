#region Using Directives

using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.PageData.Infos;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages;

#endregion

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses
{
    /// <summary>
    /// Represents a SensorViewModelBase.
    /// </summary>
    /// <seealso cref="CommonNetLib.DashboardFramework.BaseClasses.UiElement.UiElementViewModel" />
    public class SensorViewModelBase : UiElementViewModel
    {
        #region Auto properties

        /// <summary>
        /// Gets or sets the axis.
        /// </summary>
        public AxisProxy Axis { get; set; }

        /// <summary>
        /// Gets or sets the parameter dictionary.
        /// </summary>
        public ParameterDictionaryProxy ParameterDictionary { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// The predefined functionality represented by this sensor view model.
        /// </summary>
        private readonly SensorPredefinedFunctionality _predefinedFunctionality;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SensorViewModelBase" /> class.
        /// </summary>
        /// <param name="functionality">The sensor functionality represented by this view model.</param>
        public SensorViewModelBase(SensorPredefinedFunctionality functionality)
            : base("SensorViewModelBase")
        {
            // Fixed for the lifetime of the object. It tells callers which sensor type this view
            // model stands for, independent of its Label.
            _predefinedFunctionality = functionality;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the startup wizard device infos.
        /// </summary>
        public StartupWizardDeviceInfos StartupWizardDeviceInfos { get; set; }

        /// <summary>
        /// Gets the pre defined functionality.
        /// </summary>
        public SensorPredefinedFunctionality PredefinedFunctionality
        {
            get { return _predefinedFunctionality; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the <see cref="SensorSelectionItem"/> instance.
        /// </summary>
        /// <returns>Returns the corresponding <see cref="SensorSelectionItem"/> instance.</returns>
        protected SensorSelectionItem GetSensorSelectionItem()
        {
            // Null when the parent is not a SensorSelectionItem, including before InitParent has
            // been called.
            return Parent as SensorSelectionItem;
        }

        #endregion
    }
}
