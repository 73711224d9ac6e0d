/*
 * Presents a homing-method parameter as a combo box entry with a caption, the selected text and a
 * matching picture. InitModel passes the parameter model to the base class and then refreshes the
 * caption, which prefers the model's own label and falls back to a themed string. Each selection
 * change re-raises the text and picture properties so that bindings read fresh values. The picture
 * name is built from the number the model currently holds.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Panels.HomingModePanel.Classes
{
    public class HomingMethodViewModel : ParameterComboViewModel
    {
        #region Members

        /// <summary>
        /// Theme dictionary loaded once in the constructor; ParameterHomingMethod looks its key up
        /// here.
        /// </summary>
        private ResourceDictionary _resourceDictionary;

        #endregion

        #region Constructor

        public HomingMethodViewModel()
        {
            InitResources();
        }

        #endregion

        #region Parameter model initialization

        public override bool InitModel(IParameterModel parameterModel)
        {
            var result = base.InitModel(parameterModel);
            // Raised after the base call so that the binding reads the label from the model just
            // set rather than the fallback.
            OnPropertyChanged("ParameterHomingMethodLabel");
            return result;
        }

        #endregion

        #region Data binding

        public string ParameterHomingMethodLabel
        {
            get
            {
                if (ParameterModel != null)
                {
                    return ParameterModel.Label;
                }

                // Without a model the caption comes from the theme resource, which is null if the
                // key is absent.
                return ParameterHomingMethod;
            }
        }

        public string HomingMethodLabel
        {
            get { return GetHomingMethodLabel(); }
        }

        public string HomingMethodImage
        {
            get { return GetHomingMethodImage(); }
        }

        #endregion

        #region Resources

        private void InitResources()
        {
            _resourceDictionary = new ResourceDictionary { Source = new Uri(String.Format("/{0};component/Themes/Generic.xaml", Assembly.GetExecutingAssembly().GetName().Name), UriKind.RelativeOrAbsolute) };
        }

        #endregion

        #region Homing methods

        /// <summary>
        /// Writes to method only when a model exists and its read succeeds; otherwise method keeps
        /// the caller's value and false is returned. Convert.ToInt32 throws OverflowException for
        /// values outside the int range.
        /// </summary>
        private bool GetHomingMethod(ref int method)
        {
            var result = false;
            long value = 0;
            var errorString = String.Empty;

            if (ParameterModel != null)
            {
                result = ParameterModel.GetValue(ref value, ref errorString);

                if (result)
                {
                    method = Convert.ToInt32(value);
                }
            }
          
            return result;
        }

        private string GetHomingMethodLabel()
        {
            // Text comes from the base class's current entry, so it follows the combo selection
            // rather than rereading the parameter.
            return StringValueRange[StringValueIndex].StringValue;
        }

        private string GetHomingMethodImage()
        {
            var number = 0;
            var image = String.Empty;

            if (GetHomingMethod(ref number))
            {
                // The sign becomes a suffix: -35 gives homing_method_35neg.png and 17 gives
                // homing_method_17.png. The result stays empty when the read fails or there is no
                // model.
                var num = Math.Abs(number);
                var neg = (number < 0) ? "neg" : String.Empty;
                image = String.Format("pack://application:,,,/ResourcesNetLib;component/Resources/pic/homing_method_{0}{1}.png", num, neg);
            }

            return image;
        }

        private void UpdateTooltip()
        {
            OnPropertyChanged("HomingMethodLabel");
            OnPropertyChanged("HomingMethodImage");
        }

        #endregion

        #region Event handling

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // Runs after the base has handled the selection, so the re-read text and picture
            // reflect the new choice.
            UpdateTooltip();
        }

        #endregion

        #region Resources from Xaml

        private string ParameterHomingMethod
        {
            get
            {
                if (_resourceDictionary.Contains(ResourceKeys.ParameterHomingMethod))
                {
                    return (string) _resourceDictionary[ResourceKeys.ParameterHomingMethod];
                }
                
                return null;
            }
        }

        #endregion
    }
}
