/*
 * A view model for the SSI encoder's refresh-frequency setting. It hosts a parameter editor bound
 * to the SSI refresh frequency drive parameter. It shows a warning or an info message when that
 * frequency is too low for the encoder's role. The constructor loads theme resources and creates
 * an SsiAbsoluteEncoder whose Changed event recomputes the messages. Initialize in Minimized mode
 * finds the parameter and binds the editor, then initializes the encoder. Show loads the editor's
 * data and refreshes the messages.
 */
using System;
using System.Windows;
using System.Reflection;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Common;
using CommonNetLib.Themes;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.CommunicationModel.Definitions;
using System.Windows.Controls;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.Helpers;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.SsiEncoder
{
    public class SsiRefreshFrequencyViewModel : UiElementViewModel
    {
        #region Private Variables

        private readonly SensorSelectionItem _sensorSelectionItem;

        #endregion

        #region Constructor, Destructor

        /// <summary>
        /// base constructor
        /// </summary>
        public SsiRefreshFrequencyViewModel(SensorSelectionItem sensorSelectionItem)
            : base("SsiRefreshFrequencyViewModel")
        {
            _sensorSelectionItem = sensorSelectionItem;

            InitResources();
            // The Changed handler is attached here, before Initialize subscribes the encoder to
            // drive parameters, so changes reported after Initialize reach this view model.
            InitAbsoluteEncoder();
        }

        #endregion

        #region Private Properties

        private ParameterEditViewModel _refreshFrequencyViewModel;
        private bool _showRefreshFrequencyWarning;
        private bool _showRefreshFrequencyInfo;
        private ParameterEntryProxy _ssiRefreshFrequencyParameter;
        private SsiAbsoluteEncoder _ssiAbsoluteEncoder;
        private ResourceDictionary _resourceDictionary;
        
        private string _refreshFrequencyMessage = string.Empty;
        private string _refreshFrequencyAdvice = string.Empty;
        
        #endregion

        #region Conditioning Properties

        public ParameterEditViewModel RefreshFrequencyViewModel
        {
            // Created on first access by whichever of Initialize or Show reaches it first. Its own
            // label is hidden.
            get { return _refreshFrequencyViewModel ?? (_refreshFrequencyViewModel = CreateParameterEditViewModel()); }
        }
        /// <summary>
        /// This setter and the three below raise PropertyChanged only when the value differs, so
        /// repeated UpdateRefreshFrequencyMessages calls do not re-notify the view.
        /// </summary>
        public bool ShowRefreshFrequencyWarning
        {
            get { return _showRefreshFrequencyWarning; }
            set
            {
                if (_showRefreshFrequencyWarning != value)
                {
                    _showRefreshFrequencyWarning = value;
                    OnPropertyChanged("ShowRefreshFrequencyWarning");
                }
            }
        }
        public bool ShowRefreshFrequencyInfo
        {
            get { return _showRefreshFrequencyInfo; }
            set
            {
                if (_showRefreshFrequencyInfo != value)
                {
                    _showRefreshFrequencyInfo = value;
                    OnPropertyChanged("ShowRefreshFrequencyInfo");
                }
            }
        }
        public string RefreshFrequencyMessage
        {
            get { return _refreshFrequencyMessage; }
            set
            {
                if (_refreshFrequencyMessage != value)
                {
                    _refreshFrequencyMessage = value;
                    OnPropertyChanged("RefreshFrequencyMessage");
                }
            }
        }
        public string RefreshFrequencyAdvice
        {
            get { return _refreshFrequencyAdvice; }
            set
            {
                if (_refreshFrequencyAdvice != value)
                {
                    _refreshFrequencyAdvice = value;
                    OnPropertyChanged("RefreshFrequencyAdvice");
                }
            }
        }
        /// <summary>
        /// Empty until the parameter has been found. Example: a label "SSI refresh frequency" is
        /// shown as "Refresh frequency".
        /// </summary>
        public string LabelSsiRefreshFrequency
        {
            get
            {
                var label = string.Empty;

                if (_ssiRefreshFrequencyParameter != null)
                {
                    label = SsiLabelHelper.RemoveSSIprefix(_ssiRefreshFrequencyParameter.Label);
                }

                return label;
            }
        }

        #endregion

        #region Event handling

        void OnAbsoluteEncoderChanged(object sender, EventArgs e)
        {
            UpdateRefreshFrequencyMessages();
        }

        #endregion

        void InitResources()
        {
            _resourceDictionary = new ResourceDictionary
                {Source = new Uri("/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute)};
        }

        /// <summary>
        /// Only Minimized mode binds the parameter; other modes go straight to encoder
        /// initialization. Each step runs only if the previous one succeeded, and base.Initialize
        /// is called last.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool ret = true;
            if (mode == UiElementInitializeMode.Minimized)
            {
                ret = InitSsiRefreshFrequencyViewModel();
            }
            if (ret && _ssiAbsoluteEncoder != null)
            {
                ret = _ssiAbsoluteEncoder.Initialize(_sensorSelectionItem);
            }
            if (ret)
            {
                ret = base.Initialize(source, mode);
            }

            return ret;
        }

        void InitAbsoluteEncoder()
        {
            _ssiAbsoluteEncoder = new SsiAbsoluteEncoder();
            if (_ssiAbsoluteEncoder != null)
            {
                _ssiAbsoluteEncoder.Changed += OnAbsoluteEncoderChanged;
            }
        }

        public override bool Show()
        {
            bool ret = base.Show();

            // Model data is loaded only when the editor holds a valid model. The messages are
            // refreshed even when Show failed.
            if (ret && RefreshFrequencyViewModel.IsValid)
            {
                ret = RefreshFrequencyViewModel.InitModelData();
            }

            UpdateRefreshFrequencyMessages();

            return ret;
        }

        ParameterEditViewModel CreateParameterEditViewModel()
        {
            var parameterEditViewModel = new ParameterEditViewModel();
            parameterEditViewModel.InitParent(this, false);
            parameterEditViewModel.ShowLabel = false;

            return parameterEditViewModel;
        }

        bool InitSsiRefreshFrequencyViewModel()
        {
            bool ret = false;

            // Returns false when there is no connector. The parameter is searched only once; later
            // calls reuse it and bind the editor again.
            if (_sensorSelectionItem?.Connector != null)
            {
                if (_ssiRefreshFrequencyParameter == null)
                {
                    DcsDeviceDrive deviceDrive = _sensorSelectionItem.DcsDeviceDrive;
                    ret = _sensorSelectionItem.SearchParameter(deviceDrive.SsiEncoderRefreshFrequency.Index, deviceDrive.SsiEncoderRefreshFrequency.SubIndex, out _ssiRefreshFrequencyParameter);
                }
                else
                {
                    ret = true;
                }
            }

            if (ret)
            {
                ret = RefreshFrequencyViewModel.InitModel(_ssiRefreshFrequencyParameter);
            }

            return ret;
        }

        /// <summary>
        /// Does nothing without an encoder. The commutation check takes priority, so when both
        /// conditions hold only the warning is shown. The warning and info flags are never both
        /// true, and the last branch clears both texts and both flags.
        /// </summary>
        public void UpdateRefreshFrequencyMessages()
        {
            if (_ssiAbsoluteEncoder != null)
            {
                // Example: the encoder is used for commutation with 4 pole pairs and a max speed
                // of 6000, giving a 6 kHz minimum. A 5 kHz refresh frequency then shows the
                // warning.
                if (_ssiAbsoluteEncoder.IsConfiguredForCommutation && _ssiAbsoluteEncoder.IsRefreshFrequencyTooLowForCommutation())
                {
                    RefreshFrequencyMessage = GetLowPositionRefreshFrequencyCommutationQualityMessage();
                    RefreshFrequencyAdvice = GetLowPositionRefreshFrequencyCommutationQualityAdvice();
                    ShowRefreshFrequencyInfo = false;
                    ShowRefreshFrequencyWarning = true;
                }
                else if (_ssiAbsoluteEncoder.IsConfiguredForMainSensor && _ssiAbsoluteEncoder.IsRefreshFrequencyTooLowForMainSensor())
                {
                    RefreshFrequencyMessage = GetLowPositionRefreshFrequencyPositionControlQualityMessage();
                    RefreshFrequencyAdvice = GetLowPositionRefreshFrequencyPositionControlQualityAdvice();
                    ShowRefreshFrequencyInfo = true;
                    ShowRefreshFrequencyWarning = false;
                }
                else
                {
                    RefreshFrequencyMessage = string.Empty;
                    RefreshFrequencyAdvice = string.Empty;
                    ShowRefreshFrequencyInfo = false;
                    ShowRefreshFrequencyWarning = false;
                }
            }
        }

        string GetLowPositionRefreshFrequencyCommutationQualityMessage()
        {
            string message = string.Empty;

            // Returns an empty string when the resource dictionary is missing, which leaves the
            // message blank.
            if (_resourceDictionary != null)
            {
                message = (string)_resourceDictionary[ResourceKeys.MsgLowPositionRefreshFrequencyCommutationQuality];
            }

            return message;
        }

        string GetLowPositionRefreshFrequencyCommutationQualityAdvice()
        {
            string advice = string.Empty;

            if (_resourceDictionary != null)
            {
                // A heading line followed by three dash-prefixed advice lines; the last line has
                // no trailing newline.
                advice = (string)_resourceDictionary[ResourceKeys.LabelPossibleSolutions] + ":" + Environment.NewLine;
                advice += "- " + (string)_resourceDictionary[ResourceKeys.AdviceIncreaseDataRate] + Environment.NewLine;
                advice += "- " + (string)_resourceDictionary[ResourceKeys.AdviceDecreaseMaxSpeedOnPage] + Environment.NewLine;
                advice += "- " + (string)_resourceDictionary[ResourceKeys.AdviceDoNotUseForCommutationOnPage];
            }

            return advice;
        }

        string GetLowPositionRefreshFrequencyPositionControlQualityMessage()
        {
            string message = string.Empty;

            if (_resourceDictionary != null)
            {
                message = (string)_resourceDictionary[ResourceKeys.MsgLowPositionRefreshFrequencyPositionControlQuality];
            }

            return message;
        }

        string GetLowPositionRefreshFrequencyPositionControlQualityAdvice()
        {
            string advice = string.Empty;

            if (_resourceDictionary != null)
            {
                // The position-control case offers only the data-rate advice under the same
                // heading.
                advice = (string)_resourceDictionary[ResourceKeys.LabelPossibleSolutions] + ":" + Environment.NewLine;
                advice += "- " + (string)_resourceDictionary[ResourceKeys.AdviceIncreaseDataRate];
            }

            return advice;
        }
    }
}
