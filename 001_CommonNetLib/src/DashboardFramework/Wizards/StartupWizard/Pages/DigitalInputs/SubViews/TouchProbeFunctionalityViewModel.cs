using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalInputs.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.TouchProbe.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.TouchProbe.Handlers;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using static CommonNetLib.Common.ResourceDictionaries;
using CommonNetLib.Themes;


namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalInputs.SubViews
{
    /// <summary>
    /// Sub-view for the touch-probe functionality of a digital input. It shows an information or
    /// warning message saying whether touch-probe capture can be configured on the input.
    /// </summary>
    public class TouchProbeFunctionalityViewModel : DigitalInputViewModel
    {
        #region Class members

        private string _messageLabel;
        private bool _isMessageVisible;
        private bool _isInformationMessage;
        private bool _isWarningMessage;

        private TouchProbeHandler _touchProbeHandler;
        private IOMappingDefinition _mappingDefinition;

        #endregion


        #region C - Tors

        public TouchProbeFunctionalityViewModel(string functionality, bool isValid)
            : base(functionality, isValid)
        {
            // This view's validity is not passed to the parent page.
            ForwardValidStateToParent = false;
        }

        #endregion


        #region Public Properties

        /// <summary>
        /// Gets the mapping definition for the IO.
        /// </summary>
        private IOMappingDefinition MappingDefinition
        {
            get { return _mappingDefinition ?? (_mappingDefinition = new IOMappingDefinition()); }
        }

        /// <summary>
        /// Gets or sets the axis proxy instance.
        /// </summary>
        public AxisProxy Axis { get; set; }

        /// <summary>
        /// Gets or sets the parameter dictionary instance.
        /// </summary>
        public ParameterDictionaryProxy ParameterDictionary { get; set; }

        /// <summary>
        /// Gets or sets the message label.
        /// </summary>
        /// <value>The message label.</value>
        public string MessageLabel
        {
            get { return _messageLabel; }
            set
            {
                _messageLabel = value;
                OnPropertyChanged("MessageLabel");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is message visible.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is message visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsMessageVisible
        {
            get { return _isMessageVisible; }
            set
            {
                _isMessageVisible = value;
                OnPropertyChanged("IsMessageVisible");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is information message.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is information message; otherwise, <c>false</c>.
        /// </value>
        public bool IsInformationMessage
        {
            get { return _isInformationMessage; }
            set
            {
                _isInformationMessage = value;
                OnPropertyChanged("IsInformationMessage");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is warning message.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is warning message; otherwise, <c>false</c>.
        /// </value>
        public bool IsWarningMessage
        {
            get { return _isWarningMessage; }
            set
            {
                _isWarningMessage = value;
                OnPropertyChanged("IsWarningMessage");
            }
        }

        #endregion

        #region Methods and Operators

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Minimized)
            {
                // The handler is created only in Minimized mode. Before that, UpdateInfo finds it
                // null and returns false, so Show also returns false.
                _touchProbeHandler = CreateTouchProbeHandler();
                // The mapping definition is configured and handed to the handler before
                // ConnectTouchProbeFunction is called.
                InitMappingDefinitionList();
                // The enumeration factory passed here always returns null.
                _touchProbeHandler.ConnectTouchProbeFunction(Axis, ParameterDictionary, InitEnumerationDefinition);
            }

            return base.Initialize(source, mode);
        }

        #endregion

        #region Private methods

        private EnumerationDefinition InitEnumerationDefinition()
        {
            return null;
        }

        //---------------------------------------------------------------------

        protected virtual void InitMappingDefinitionList()
        {
            if ((_touchProbeHandler != null) && (MappingDefinition != null))
            {
                // MappingDefinition is created lazily and never null, so only the handler check
                // matters.
                TouchProbeMappingConfigurator.Configure(MappingDefinition);
                _touchProbeHandler.MappingDefinition = MappingDefinition;
            }
        }

        //---------------------------------------------------------------------

        public override bool Show()
        {
            // The non-short-circuit & runs UpdateInfo even when base.Show fails, so the message is
            // always refreshed.
            return (base.Show() & UpdateInfo());
        }

        //---------------------------------------------------------------------

        protected virtual TouchProbeHandler CreateTouchProbeHandler()
        {
            return new TouchProbeHandler();
        }

        //---------------------------------------------------------------------

        private bool UpdateInfo()
        {
            var result = false;

            if (_touchProbeHandler != null)
            {
                var isStateSwitchedOn = _touchProbeHandler.IsStateSwitchedOn();
                var isSourceConfiguredForDigitalInput = _touchProbeHandler.IsSourceConfiguredForDigitalInput();

                IsMessageVisible = true;

                if (isSourceConfiguredForDigitalInput) // can be configured
                {
                    IsInformationMessage = true;
                    IsWarningMessage = false;
                    MessageLabel = ResourceDictionary[ResourceKeys.MsgTouchProbeCanBeConfigured] as string;
                }
                else // can not be configured
                {
                    // When capture cannot be configured, the message is a warning if touch probe
                    // is switched on and only information if it is off.
                    IsInformationMessage = !isStateSwitchedOn;
                    IsWarningMessage = isStateSwitchedOn;
                    // The message resource is formatted with a line break as argument {0}.
                    MessageLabel = string.Format(ResourceDictionary[ResourceKeys.MsgTouchProbeNotConfigured] as string, "\r\n");
                }

                result = true;
            }

            return result;
        }

        #endregion
    }
}
