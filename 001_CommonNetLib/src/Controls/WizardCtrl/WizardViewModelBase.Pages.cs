using System;

// ReSharper disable once CheckNamespace
namespace CommonNetLib.Controls.WizardCtrl {
    public partial class WizardViewModelBase {
        /// <summary>
        /// Called when Pages is read while empty; a wizard adds its pages here with AddPage.
        /// </summary>
        protected virtual void GetPages() {
        }

        /// <summary>
        /// The view of a page view model is the class of the same name without "Model" in the
        /// view model's assembly, e.g. MotorPageViewModel gives MotorPageView; null if none.
        /// </summary>
        private static Type GetViewType(Type viewModelType) {
            var name = viewModelType.FullName;

            return name != null && name.EndsWith("ViewModel") ? viewModelType.Assembly.GetType(name.Substring(0, name.Length - 5)) : null;
        }
    }
}
