using System.Collections.Generic;
using CommonNetLib.Controls.TextBoxCtrl;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;

namespace CommonNetLib.Controls.Parameters
{
    /// <summary>
    /// View Model for a ParameterRadioGroup control
    /// </summary>
    public class ParameterRadioGroupViewModel : UiElementViewModel
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterRadioGroupViewModel"/> class.
        /// </summary>
        public ParameterRadioGroupViewModel() : base("ParameterRadioGroupViewModel")
        {
        }
        #endregion Construction

        #region Properties

        /// <summary>
        /// Radio groups
        /// </summary>
        private List<ParameterRadioViewModel> _radioViewModels;

        /// <summary>
        /// Gets/sets the radio groups
        /// </summary>
        public List<ParameterRadioViewModel> RadioViewModels
        {
            // The getter creates an empty list on first access, so callers never see null from it.
            get => _radioViewModels ?? (_radioViewModels = new List<ParameterRadioViewModel>());
            set
            {
                _radioViewModels = value;
                OnPropertyChanged(nameof(RadioViewModels));
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Create a view model
        /// </summary>
        /// <param name="model">model data</param>
        /// <param name="label">name in radiobox</param>
        /// <param name="checkedConditionValue">value to set radiobox in checked state</param>
        /// <returns>the created view model</returns>
        public ParameterRadioViewModel AddModel(IParameterModel model, string label, long checkedConditionValue)
        {
            var result = CreateViewModel(model);
            if (result != null)
            {
                var groups = RadioViewModels;
                result.Label = label;
                result.CheckedConditionValue = checkedConditionValue;
                groups.Add(result);
                // The same list is assigned back only to raise the change notification; the list
                // itself is modified in place.
                RadioViewModels = groups;
            }

            return result;
        }

        /// <summary>
        /// Initialize an exist view model
        /// </summary>
        /// <param name="viewModel">view model</param>
        /// <param name="tooltipTitle">title to be shown in tooltip</param>
        /// <param name="tooltipText">text to be shown in tooltip</param>
        /// <returns>success</returns>
        public bool InitTooltip(ParameterRadioViewModel viewModel, string tooltipTitle, string tooltipText)
        {
            viewModel.TooltipTitle = tooltipTitle;
            viewModel.TooltipText = tooltipText;
            viewModel.IsTooltipVisible = true;

            return true;
        }

        /// <summary>
        /// Initializes the view model
        /// </summary>
        /// <returns>success</returns>
        public bool InitModelData()
        {
            var models = RadioViewModels;
            // Group names are assigned before each radio initializes, so all radios of this group
            // share one name.
            var result = Init();
            if (models != null)
            {
                foreach (var item in models)
                {
                    item.InitModelData();
                }
            }
            RadioViewModels = models;
            return result;
        }

        /// <summary>
        /// Removes all model entries from list
        /// </summary>
        public void RemoveAllModels()
        {
            var models = RadioViewModels;
            models?.Clear();
            RadioViewModels = models;
        }

        /// <summary>
        /// From a model, the view model is created
        /// </summary>
        /// <param name="model">model data</param>
        /// <returns>created view model</returns>
        private ParameterRadioViewModel CreateViewModel(IParameterModel model)
        {
            ParameterRadioViewModel result = null;
            if (model != null)
            {
                var viewModel = new ParameterRadioViewModel();
                viewModel.InitModel(model);
                result = viewModel;
            }
            return result;
        }

        /// <summary>
        /// A radio group is initialized
        /// </summary>
        /// <returns>success</returns>
        private bool Init()
        {
            var result = false;
            if (RadioViewModels != null)
            {
                // A new GUID per call gives each group a name unlikely to collide with other radio
                // groups in the same window.
                var group = System.Guid.NewGuid().ToString();
                foreach (ParameterRadioViewModel item in RadioViewModels)
                {
                    item.Group = group;
                }
                result = true;
            }
            return result;
        }

        #endregion Public Methods
    }
}
