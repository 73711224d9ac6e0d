/*
 * Drives one checkbox from several parameters. Each parameter is added as a ParameterCheckBoxModel
 * with its own disable and default values. The box counts as checked when any parameter's current
 * value differs from its disable value. Checking it writes back each parameter's remembered value
 * or its default; unchecking writes each disable value. Changes to IsChecked are raised again as
 * CheckedStateChanged through the view model's own PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Controls
{
    public class ParameterCheckBoxValuesViewModel : ParameterCheckBoxViewModel
    {
        private List<ParameterCheckBoxModel> _parameterModels;

        #region Events...

        public event EventHandler CheckedStateChanged;

        protected virtual void OnCheckedStateChanged()
        {
            if (CheckedStateChanged != null)
            {
                CheckedStateChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Properties...

        /// <summary>
        /// The setter acts only on a real change, and its order matters. It stores the flag, then
        /// writes the parameters, which read IsChecked, and only then notifies, so listeners see
        /// parameters that already match the new state.
        /// </summary>
        public override bool IsChecked
        {
            get { return base.IsChecked; }
            set
            {
                if (base.IsChecked != value)
                {
                    SetChecked(value);
                    UpdateParameters();
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        private List<ParameterCheckBoxModel> ParameterModels
        {
            get { return _parameterModels ?? (_parameterModels = new List<ParameterCheckBoxModel>()); }
        }

        /// <summary>
        /// Set by AreActualValuesEqualDisableValues before each write pass. When true, checking the
        /// box writes the defaults instead of the remembered values.
        /// </summary>
        private bool ActualValuesEqualDisableValues { get; set; }

        #endregion

        #region Event handlers...

        /// <summary>
        /// Relays the IsChecked property change to CheckedStateChanged.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "IsChecked")
            {
                OnCheckedStateChanged();
            }
        }

        #endregion

        #region Methods...

        public void InitMainModel(string label, ushort helpIndex, byte helpSubIndex)
        {
            Label = label;
            SetObjectHelpId(helpIndex, helpSubIndex);
        }
        
        /// <summary>
        /// Each added parameter becomes a child of this view model, which lets its change handler
        /// reach back and refresh the checked state.
        /// </summary>
        public void AddModel(ParameterEntryProxy parameterModel, long disableValueRef, long defaultValueRef)
        {
            var checkBoxModel = new ParameterCheckBoxModel(parameterModel, disableValueRef, defaultValueRef);
            checkBoxModel.InitParent(this, false);
            ParameterModels.Add(checkBoxModel);
            RegisterEvents();
        }
        
        /// <summary>
        /// Removing the handler before adding it keeps repeated AddModel calls from subscribing
        /// more than once.
        /// </summary>
        private void RegisterEvents()
        {
            UnregisterEvents();
            PropertyChanged += OnPropertyChanged;
        }

        private void UnregisterEvents()
        {
            PropertyChanged -= OnPropertyChanged;
        }

        public override bool InitModelData()
        {
           InitIsCheckedProperty();
            return true;
        }

        /// <summary>
        /// Checked if any parameter reads successfully and differs from its disable value. Failed
        /// reads are ignored. With no models or all reads failing, the box becomes unchecked.
        /// Assigning through IsChecked means a change in state also writes the parameters.
        /// </summary>
        public void InitIsCheckedProperty()
        {
            bool actualValueSet = false;
            foreach (ParameterCheckBoxModel parameterModel in ParameterModels)
            {
                long actualValue = 0;
                if (GetActualValue(parameterModel, ref actualValue))
                {
                    if (actualValue != parameterModel.DisableValueRef)
                    {
                        actualValueSet = true;
                        break;
                    }
                }
            }
            IsChecked = actualValueSet;
        }

        /// <summary>
        /// When unchecked, the disable value is written. When checked, the remembered value is
        /// restored unless all remembered values equal the disable values or this one equals its
        /// default; in those cases the default is written. For example, with disable 0 and default
        /// 1, a remembered 3 writes 3, but if every remembered value is 0 the parameter gets 1.
        /// </summary>
        private void UpdateParameterValue(ParameterCheckBoxModel parameterModel)
        {
            if (parameterModel != null)
            {
                if (IsChecked)
                {
                    if (!ActualValuesEqualDisableValues && parameterModel.ActualValueRef != parameterModel.DefaultValueRef)
                    {
                        SetActualValue(parameterModel);
                    }
                    else
                    {
                        SetDefaultValue(parameterModel);
                    }
                }
                else
                {
                    SetDisableValue(parameterModel);
                }
            }
        }

        private void SetActualValue(ParameterCheckBoxModel parameterModel)
        {
            SetValue(parameterModel, parameterModel.ActualValueRef);
        }

        private void SetDefaultValue(ParameterCheckBoxModel parameterModel)
        {
            SetValue(parameterModel, parameterModel.DefaultValueRef);
        }

        private void SetDisableValue(ParameterCheckBoxModel parameterModel)
        {
            SetValue(parameterModel, parameterModel.DisableValueRef);
        }

        /// <summary>
        /// Writes only when the current value can be read and differs from the new one, so
        /// unchanged parameters are not written again and do not raise change events.
        /// </summary>
        private void SetValue(ParameterCheckBoxModel parameterModel, long newValue)
        {
            if (parameterModel != null)
            {
                long actualValue = 0;
                if (GetActualValue(parameterModel, ref actualValue))
                {
                    if (actualValue != newValue)
                    {
                        parameterModel.SetValue(newValue);
                    }
                }
            }
        }

        private bool GetActualValue(ParameterCheckBoxModel parameterModel, ref long value)
        {
            bool result = false;
            if (parameterModel != null)
            {
                if (parameterModel.GetValue(ref value))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// The all-disabled flag is computed once, from the remembered values, before any parameter
        /// is written.
        /// </summary>
        private void UpdateParameters()
        {
            AreActualValuesEqualDisableValues();
            foreach (ParameterCheckBoxModel parameterModel in ParameterModels)
            {
                UpdateParameterValue(parameterModel);
            }
        }

        /// <summary>
        /// True when every remembered value equals its disable value, and also when there are no
        /// models.
        /// </summary>
        private void AreActualValuesEqualDisableValues()
        {
            bool result = true;
            foreach (ParameterCheckBoxModel parameterModel in ParameterModels)
            {
                if (parameterModel.ActualValueRef != parameterModel.DisableValueRef)
                {
                    result = false;
                    break;
                }
            }
            ActualValuesEqualDisableValues = result;
        }


        #endregion
    }
}
