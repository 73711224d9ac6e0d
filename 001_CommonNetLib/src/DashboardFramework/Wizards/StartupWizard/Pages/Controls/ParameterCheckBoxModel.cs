/*
 * Wraps one parameter as a member of a multi-parameter checkbox. It holds three numbers for that
 * parameter: the value that means "off", the default to fall back to, and the last value read
 * while the box was checked. The parent ParameterCheckBoxValuesViewModel decides which of the
 * three is written.
 */
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Controls
{
    public class ParameterCheckBoxModel : ParameterViewModelBase
    {
        public long DisableValueRef { get; set; }
        public long ActualValueRef { get; set; }
        public long DefaultValueRef { get; set; }

        /// <summary>
        /// ActualValueRef starts as the parameter's current value, or as 0 if the model is null or
        /// the read fails.
        /// </summary>
        public ParameterCheckBoxModel(IParameterModel parameterModel, long disableValueRef, long defaultValueRef)
        {
            ParameterModel = parameterModel;
            if (parameterModel != null)
            {
                parameterModel.Changed += OnParameterModelChanged;
            }
            DisableValueRef = disableValueRef;
            DefaultValueRef = defaultValueRef;
            InitActualValue();
        }

        /// <summary>
        /// Acts only when the parent is a ParameterCheckBoxValuesViewModel that is checked. The
        /// parent first re-evaluates its checked state from the parameters. That may uncheck it,
        /// and unchecking writes the disable values. Only if it is still checked afterwards is the
        /// new value remembered, so a value that switches the box off is not kept as the one to
        /// restore.
        /// </summary>
        private void OnParameterModelChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            ParameterCheckBoxValuesViewModel parameterCheckBoxValuesVM = Parent as ParameterCheckBoxValuesViewModel;
            if (parameterCheckBoxValuesVM != null)
            {
                if (parameterCheckBoxValuesVM.IsChecked)
                {
                    parameterCheckBoxValuesVM.InitIsCheckedProperty(); 
                }
                if (parameterCheckBoxValuesVM.IsChecked)
                {
                    UpdateActualValue();
                }
            }
        }

        /// <summary>
        /// Reads the value as a long through the generic GetValue. Returns false when there is no
        /// model or the read fails, and in that case the caller's value is whatever the model left
        /// in it.
        /// </summary>
        public bool GetValue(ref long value)
        {
            bool result = false;
            if (ParameterModel != null)
            {
                string unit = string.Empty;
                if (ParameterModel.GetValue(ref value, ref unit))
                {
                    result = true;
                }
            }
            return result;
        }

        public bool SetValue(long value)
        {
            bool result = false;
            if (ParameterModel != null)
            {
                result = ParameterModel.SetValue(value);
            }
            return result;
        }

        /// <summary>
        /// Keeps the previous ActualValueRef when the read fails.
        /// </summary>
        public void UpdateActualValue()
        {
            long actualValue = 0;
            if (GetValue(ref actualValue))
            {
               ActualValueRef = actualValue;
            }
        }

        private void InitActualValue()
        {
            long actualValue = 0;
            if (GetValue(ref actualValue))
            {
                ActualValueRef = actualValue;
            }
        }
    }
}
