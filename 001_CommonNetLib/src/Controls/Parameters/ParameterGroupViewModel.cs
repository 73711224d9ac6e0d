/*
 * Keeps an ordered list of parameter view models built from parameter models, and passes its label
 * settings into each child when the child is created. CreateViewModel picks the control kind: null
 * or invisible models are skipped, a default unit of "%" gives a slider, Enum or Boolean data
 * types give a combo, and everything else gives an edit view model. InitModels replaces the list,
 * AddModel appends to it, RemoveAllModels empties it, and Refresh reloads every child through
 * InitModelData. GetParameterModel looks a child up by its model's UniqueId.
 */
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;

namespace CommonNetLib.Controls.Parameters
{
    public class ParameterGroupViewModel : UiElementViewModel
    {
        #region Konstruktor
        public ParameterGroupViewModel()
            : base(nameof(ParameterGroupViewModel))
        {
            IsVisible = true;
        }
        #endregion

        #region Felder und Properties
        /// <summary>
        /// Starts as an empty list rather than null. The setter calls SequenceEqual on the incoming
        /// value, so assignments must be non-null.
        /// </summary>
        private List<ParameterViewModelBase> _parameterViewModels = new List<ParameterViewModelBase>();
        public List<ParameterViewModelBase> ParameterViewModels
        {
            get { return _parameterViewModels; }
            set
            {
                // Compares element by element with default equality, so a different list holding
                // the same view models in the same order is neither stored nor announced.
                if (!_parameterViewModels.SequenceEqual(value))
                {
                    _parameterViewModels = value;
                    OnPropertyChanged(nameof(ParameterViewModels));
                }
            }
        }

        private bool _showLabel = true;
        /// <summary>
        /// Like LabelMinWidth, this is read only when a child is created, so changing it later
        /// leaves existing children as they are.
        /// </summary>
        public bool ShowLabel
        {
            get => _showLabel;
            set
            {
                _showLabel = value;
                OnPropertyChanged(nameof(ShowLabel));
            }
        }

        private int _labelMinWidth;
        public int LabelMinWidth
        {
            get { return _labelMinWidth; }
            set
            {
                _labelMinWidth = value;
                OnPropertyChanged(nameof(LabelMinWidth));
            }
        }

        #endregion

        #region Methoden
        public void InitModels(List<IParameterModel> models)
        {
            if (models != null)
            {
                // Skipped models come back as null and are filtered out. The order of the
                // remaining models is kept.
                List<ParameterViewModelBase> viewModels = models.Select(CreateViewModel).Where(viewModel => viewModel != null).ToList();

                ParameterViewModels = new List<ParameterViewModelBase>(viewModels);
                OnPropertyChanged(nameof(ParameterViewModels));
            }
        }

        public void AddModel(IParameterModel model)
        {
            ParameterViewModelBase viewModel = CreateViewModel(model);
            if (viewModel != null)
            {
                // Appends to the existing list instance in place, then notifies so that bindings
                // re-read the property.
                _parameterViewModels.Add(viewModel);
                OnPropertyChanged(nameof(ParameterViewModels));
            }
        }

        public bool Any()
        {
            return _parameterViewModels.Count > 0;
        }

        public void RemoveAllModels()
        {
            // Empties the list in place without raising a property change.
            _parameterViewModels.Clear();
        }

        public void Refresh()
        {
            // InitModelData on each child reloads its label, format and values from its current
            // model.
            foreach (ParameterViewModelBase parameterViewModel in ParameterViewModels)
            {
                parameterViewModel.InitModelData();
            }
        }

        /// <summary>
        /// Virtual so that a derived group can map models to other view model types. A null return
        /// means the model gets no control.
        /// </summary>
        protected virtual ParameterViewModelBase CreateViewModel(IParameterModel model)
        {
            ParameterViewModelBase viewModel = null;

            if (model != null)
            {
                if (model.IsVisible)
                {
                    // ReSharper disable once InlineOutVariableDeclaration
                    double value = 0;
                    string unit = string.Empty;
                    model.GetDefaultValue(ref value, ref unit);

                    // The unit is tested before the data type, so a percent-valued Enum or Boolean
                    // still gets a slider.
                    if (unit == "%")
                    {
                        ParameterSliderViewModel sliderViewModel = new ParameterSliderViewModel
                        {
                            LabelMinWidth = LabelMinWidth,
                            ShowLabel = _showLabel
                        };
                        sliderViewModel.InitModel(model);

                        viewModel = sliderViewModel;
                    }
                    else if ((model.DataType == ConfigurationFile.EddFile.ParameterDictionary.Classes.DataType.Enum) ||
                             (model.DataType == ConfigurationFile.EddFile.ParameterDictionary.Classes.DataType.Boolean))
                    {
                        ParameterComboViewModel comboViewModel = new ParameterComboViewModel
                        {
                            LabelMinWidth = LabelMinWidth,
                            ShowLabel = _showLabel
                        };
                        comboViewModel.InitModel(model);

                        viewModel = comboViewModel;
                    }
                    else
                    {
                        ParameterEditViewModel editViewModel = new ParameterEditViewModel
                        {
                            LabelMinWidth = LabelMinWidth,
                            ShowLabel = _showLabel
                        };
                        editViewModel.InitModel(model);

                        viewModel = editViewModel;
                    }
                }
            }

            return viewModel;
        }

        /// <summary>
        /// Linear search that returns the first child whose Model has a matching UniqueId, or null
        /// if none matches.
        /// </summary>
        public ParameterViewModelBase GetParameterModel(string uniqueId)
        {
            ParameterViewModelBase model = null;

            foreach (var parameterModel in ParameterViewModels)
            {
                if (parameterModel.Model.UniqueId == uniqueId)
                {
                    model = parameterModel;
                    break;
                }
            }

            return model;
        }

        #endregion
    }
}
