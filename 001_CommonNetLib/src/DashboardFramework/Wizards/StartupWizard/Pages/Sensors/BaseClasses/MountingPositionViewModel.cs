/*
 * A base view model for one selectable mounting position. It holds a numeric parameter value and
 * the parameter model that value belongs to. Its constructor loads the assembly's
 * Themes/Generic.xaml into a resource dictionary of its own. Derived constructors read their
 * labels from ResourceDictionary. That works because the base constructor has already loaded it.
 */
using System;
using System.Windows;
using System.Reflection;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses
{
    public class MountingPositionViewModel : UiElementViewModel
    {
        #region Constructor, Destructor

        public MountingPositionViewModel()
            : base("MountingPositionViewModel")
        {
            InitResources();
        }

        #endregion

        #region Conditioning Properties

        /// <summary>
        /// The value this position stands for. It is only a plain auto-property, so changing it
        /// raises no notification.
        /// </summary>
        public long ParameterValue
        {
            get; set;
        }

        public IParameterModel ParameterModel
        {
            get;
            set;
        }

        #endregion

        #region Protected properties

        protected ResourceDictionary ResourceDictionary
        {
            get { return _resourceDictionary; }
        }

        #endregion

        #region Private Properties

        private ResourceDictionary _resourceDictionary;

        #endregion

        void InitResources()
        {
            // The assembly name is taken at run time, so the dictionary always comes from the
            // assembly that contains this class. Each instance creates a new dictionary.
            _resourceDictionary = new ResourceDictionary { Source = new Uri(string.Format("/{0};component/Themes/Generic.xaml", Assembly.GetExecutingAssembly().GetName().Name), UriKind.RelativeOrAbsolute) };

        }
    }
}
