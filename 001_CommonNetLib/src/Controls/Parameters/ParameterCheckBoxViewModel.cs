#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.MvvmFramework.Commands;

#endregion Using Directives

namespace CommonNetLib.Controls.Parameters
{
    /// <summary>
    /// View model for a parameter checkbox control
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly")]
    public class ParameterCheckBoxViewModel : ParameterViewModelBase
    {
        #region Custom Members

        private bool _isChecked;

        #endregion

        #region Properties

        /// <seealso cref="PropertyDescription.ToolTip"/>
        private string _toolTip;

        /// <seealso cref="PropertyDescription.ToolTip"/>
        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate"),
            SuppressMessage("StyleCop.CSharp.NamingRules", "SA1300:ElementMustBeginWithUpperCaseLetter")]
        public virtual string ToolTip
        {
            get => _toolTip;

            set
            {
                _toolTip = value;
                OnPropertyChanged(nameof(ToolTip));
            }
        }

        /// <seealso cref="PropertyDescription.IsChecked"/>
        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate"),
            SuppressMessage("StyleCop.CSharp.NamingRules", "SA1300:ElementMustBeginWithUpperCaseLetter")]
        public virtual bool IsChecked
        {
            get => _isChecked;

            set
            {
                // The change notification is raised only when the value differs, which keeps model
                // updates from echoing back through OnParameterCheckBoxChanged.
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged(nameof(IsChecked));
                }
            }
        }

        /// <summary>
        /// Gets whether the model is enabled
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate"),
            SuppressMessage("StyleCop.CSharp.NamingRules", "SA1300:ElementMustBeginWithUpperCaseLetter")]
        public bool IsEnabled => IsParameterModelEnabled();

        #endregion Properties

        #region Commands

        /// <summary>
        /// The left click command for the label
        /// </summary>
        private ICommand _labelLeftClickCommand;

        /// <summary>
        /// The left click command for the label
        /// </summary>
        public ICommand LabelLeftClickCommand => _labelLeftClickCommand ?? (_labelLeftClickCommand =
                                                     new DelegateCommand(OnLabelLeftClickCommand, () => true));

        #endregion Commands        

        /// <summary>
        /// Reflects changes of the checkbox property to the model
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnParameterCheckBoxChanged(object sender, PropertyChangedEventArgs e)
        {
            // The view model listens to its own PropertyChanged, so any IsChecked change, from the
            // view or the model, is written back to the parameter.
            if (e.PropertyName == nameof(IsChecked))
            {
                UpdateParameterModelValue();
            }
        }

        /// <summary>
        /// Called when [parameter model changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="GenericEventArgs{IParameterModel}"/> instance containing the event data.</param>
        private void OnParameterModelChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            UpdateIsCheckedProperty(args.Parameter);
        }

        /// <summary>
        /// Raises IsChecked if label was clicked
        /// </summary>
        private void OnLabelLeftClickCommand()
        {
            IsChecked = !IsChecked;
        }

        /// <summary>
        /// Initializes the model with the parameter value
        /// </summary>
        public override bool InitModelData()
        {
            // The initial state is read before events are hooked, so loading the value does not
            // write it back to the parameter model.
            bool result = UpdateIsCheckedProperty(ParameterModel);
            RegisterEvents();
            return result;
        }

        /// <summary>
        /// Updates the state of the parameter model value from checked property
        /// </summary>
        public virtual void UpdateParameterModelValue()
        {
            if (ParameterModel != null)
            {
                // The parameter stores the checked state as 1 or 0; on reading, any non-zero value
                // counts as checked.
                long data = IsChecked ? 1 : 0;
                ParameterModel.SetValue(data);
            }
        }

        /// <summary>
        /// Updates the state of ischecked property from parameter model value
        /// </summary>
        /// <param name="parameterModel">The parameter model.</param>
        public virtual bool UpdateIsCheckedProperty(IParameterModel parameterModel)
        {
            bool result = false;
            if (parameterModel != null)
            {
                long data = 0;
                string text = string.Empty;
                // If the value cannot be read, IsChecked keeps its previous state and false is
                // returned.
                if ( parameterModel.GetValue(ref data, ref text) == true)
                {
                    IsChecked = data != 0;
                    result = true;
                }                
            }

            return result;
        }

        /// <summary>
        /// Sets the checked property only, without update of model data.
        /// </summary>
        /// <param name="isChecked">if set to <c>true</c> [is checked].</param>
        protected void SetChecked(bool isChecked)
        {
            // The field is set directly, raising no notification, so neither the view nor the
            // parameter model is updated.
            _isChecked = isChecked;
        }

        #region Private Methods

        /// <summary>
        /// Registers the events.
        /// </summary>
        private void RegisterEvents()
        {
            // Unregistering first keeps repeated initialization from attaching the handlers twice.
            UnregisterEvents();

            PropertyChanged += OnParameterCheckBoxChanged;
            if (ParameterModel != null)
            {
                ParameterModel.Changed += OnParameterModelChanged;
            }
        }

        /// <summary>
        /// Unregisters the events.
        /// </summary>
        private void UnregisterEvents()
        {
            PropertyChanged -= OnParameterCheckBoxChanged;
            if (ParameterModel != null)
            {
                ParameterModel.Changed -= OnParameterModelChanged;
            }
        }

        /// <summary>
        /// Is used to identify whether the checkbox control should be disabled
        /// </summary>
        private bool IsParameterModelEnabled()
        {
            bool result = true;

            if (IsParameterModelAccessType(AccessType.Read))
            {
                result = false;
            }
            else if (IsParameterModelAccessType(AccessType.ReadWrite) && IsParameterModelWithSingleRange())
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Gets whether ParameterModel has the passed access type
        /// </summary>
        private bool IsParameterModelAccessType(AccessType accessType)
        {
            return ParameterModel?.AccessType == accessType;
        }

        /// <summary>
        /// Gets whether ParameterModel has a range with a single value
        /// </summary>
        private bool IsParameterModelWithSingleRange()
        {
            bool result = false;

            if (ParameterModel != null)
            {
                if (ParameterModel.DataType == DataType.Enum)
                {
                    List<string> range = new List<string>();
                    // For enum parameters the single-value test uses the enum entry count; for all
                    // other types it checks whether min equals max.
                    if (ParameterModel.GetEnumRange(ref range) &&
                        range?.Count == 1)
                    {
                        result = true;
                    }
                }
                else
                {
                    long min = 0;
                    long max = 0;
                    if (ParameterModel.GetRange(ref min, ref max) &&
                        min == max)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        #endregion Private Methods
    }
}
