using System.Windows;
using System.Windows.Input;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.Controls.TextBoxCtrl;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.Controls.Parameters
{
    /// <summary>
    /// View Model for a ParameterRadio control
    /// </summary>
    public class ParameterRadioViewModel : ParameterViewModelBase
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterRadioViewModel"/> class.
        /// </summary>
        public ParameterRadioViewModel()
        {
            // The data format is integer so the parameter value is compared with
            // CheckedConditionValue as a whole number.
            Format = DaltelixTextBox.EDataFormat.DF_INT;
        }
        #endregion Construction

        #region Properties

        /// <summary>
        /// Radio group name
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// Tooltip title
        /// </summary>
        public string TooltipTitle { get; set; }

        /// <summary>
        /// Tooltip value
        /// </summary>
        public string TooltipText { get; set; }

        /// <summary>
        /// Radio button checked condition value
        /// </summary>
        public long CheckedConditionValue { private get; set; }

        /// <summary>
        /// Get or set if radio button is checked
        /// </summary>
        private bool _isChecked;

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        /// <summary>
        /// Gets whether the model is enabled
        /// </summary>
        public bool IsEnabled => IsParameterModelEnabled();

        #endregion Properties

        #region Commands

        /// <summary>
        /// Radio button clicked Command for single click
        /// </summary>
        private ICommand _radioButtonClickedCommand;

        /// <summary>
        /// Gets the radio button clicked.
        /// </summary>
        /// <value>The radio button clicked command.</value>
        public ICommand RadioButtonClickedCommand => _radioButtonClickedCommand ?? (_radioButtonClickedCommand = 
            new DelegateCommand<RoutedEventArgs>(OnRadioButtonClickedCommand, (RoutedEventArgs e) => true));

        /// <summary>
        /// Gets the label left click command.
        /// </summary>
        /// <value>The label left click command.</value>
        private ICommand _labelLeftClickedCommand;

        /// <summary>
        /// Gets the label left click command.
        /// </summary>
        /// <value>The label left click command.</value>
        public ICommand LabelLeftClickCommand => _labelLeftClickedCommand ?? (_labelLeftClickedCommand = 
            new DelegateCommand<RoutedEventArgs>(OnLabelLeftClickedCommand, (RoutedEventArgs e) => true));
        #endregion Commands

        #region "Methods - Public"

        /// <summary>
        /// Is called when parameter model changed.
        /// It sets the checked member and notifies the View.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        public override void OnChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            // The base handler runs first, so IntValue already holds the new parameter value when
            // the checked state is recomputed.
            base.OnChanged(sender, e);
            UpdateCheckedFromModel();
        }
        #endregion #Methods - Public

        #region Methods - Private

        /// <summary>
        /// Updates the checked from model.
        /// </summary>
        private bool UpdateCheckedFromModel()
        {
            // Exactly one radio of a group is checked when the parameter equals its condition
            // value; if no condition matches, none is checked.
            IsChecked = CheckedConditionValue == IntValue;
            return true;
        }

        /// <summary>
        /// Called when [radio button clicked command].
        /// </summary>
        private void OnRadioButtonClickedCommand(RoutedEventArgs e)
        {
            SetModelValue();
        }

        /// <summary>
        /// Called when [label left click command].
        /// </summary>
        private void OnLabelLeftClickedCommand(RoutedEventArgs e)
        {
            SetModelValue();
        }

        /// <summary>
        /// Initializes the model data.
        /// </summary>
        /// <returns></returns>
        public override bool InitModelData()
        {
            base.InitModelData();
            // Integer values must be loaded before the comparison in UpdateCheckedFromModel, or
            // the initial checked state would use a stale IntValue.
            InitIntValues();
            return UpdateCheckedFromModel();
        }

        /// <summary>
        /// Initializes the model meta data.
        /// </summary>
        /// <returns></returns>
        protected override bool InitModelMetaData()
        {
            Format = DaltelixTextBox.EDataFormat.DF_INT;
            return true;
        }

        /// <summary>
        /// Set model value, if radio button is clicked
        /// </summary>
        private void SetModelValue()
        {
            // Clicking writes the condition value to the parameter; the checked state then follows
            // through OnChanged rather than being set here.
            ParameterModel?.SetValue(CheckedConditionValue);
        }

        /// <summary>
        /// Is used to identify whether the radio button control should be disabled
        /// </summary>
        private bool IsParameterModelEnabled()
        {
            bool result = true;
            if (ParameterModel != null)
            {
                // A read-only radio stays enabled while it is checked, so only the unchecked
                // options of a read-only parameter are greyed out.
                if (!this.IsChecked &&
                     ParameterModel.AccessType == AccessType.Read)
                {
                    result = false;
                }
            }

            return result;
        }

        #endregion "Methods - Private"
    }
}
