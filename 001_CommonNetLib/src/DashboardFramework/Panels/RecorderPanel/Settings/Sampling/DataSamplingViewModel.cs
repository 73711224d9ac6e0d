/*
 * Drives the recorder panel's sampling settings: three parameter edit view models (total time,
 * sampling period, maximum number of samples) are bound to SamplingParameterModel instances built
 * over the recorder configuration's sampling object, next to a stopped/running flag and an
 * open/close toggle. InitDataRecorderConfiguration has to run before Show, because Show subscribes
 * only to the models that exist at that moment. While the view is shown, a change to one value
 * reloads the dependent editor, has the triggers view model recompute its preceding-sample data,
 * and raises TotalTimeChanged. Hide removes every subscription again.
 */
using System;
using System.Windows.Input;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Triggers;
using CommonNetLib.ManagedProxy.DataRecorderManager;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration;
using CommonNetLib.ManagedProxy.DataRecorderManager.Events;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Sampling
{
    public class DataSamplingViewModel : UiElementViewModel
    {
        /// <summary>
        /// Raised with empty args after any of the three sampling values reports a change while the
        /// view is shown.
        /// </summary>
        public event EventHandler TotalTimeChanged;

        private readonly DataRecorderManagerProxy _dataRecorderManager;
        private readonly TriggersViewModel _triggersViewModel;

        private ICommand _buttonOpenSamplingViewClickedCommand;
        private ICommand _buttonCloseSamplingViewClickedCommand;
        private SamplingParameterModel _totalTimeModel;
        private SamplingParameterModel _samplingPeriodModel;
        private SamplingParameterModel _maxNumberOfSamplesModel;
        private bool _closeSamplingView;
        private DataRecorderConfigurationProxy _dataRecorderConfiguration;
        /// <summary>
        /// Open starts true and close starts false; both click handlers set the pair to opposite
        /// values, so exactly one of them is true at any time.
        /// </summary>
        private bool _openSamplingView = true;
        /// <summary>
        /// Starts true, so the view treats the recorder as stopped until Show reads the recorder's
        /// actual control state.
        /// </summary>
        private bool _recorderStopped = true;

        public DataSamplingViewModel(DataRecorderManagerProxy dataRecorderManager, TriggersViewModel triggersViewModel)
            : base("DataSamplingViewModel")
        {
            _dataRecorderManager = dataRecorderManager;
            _triggersViewModel = triggersViewModel;
        }

        public ICommand ButtonOpenSamplingViewClickedCommand
        {
            get { return _buttonOpenSamplingViewClickedCommand ?? (_buttonOpenSamplingViewClickedCommand = new DelegateCommand(OnButtonOpenSamplingViewClicked, () => true)); }
        }

        public ICommand ButtonCloseSamplingViewClickedCommand
        {
            get { return _buttonCloseSamplingViewClickedCommand ?? (_buttonCloseSamplingViewClickedCommand = new DelegateCommand(OnButtonCloseSamplingViewClicked, () => true)); }
        }

        public bool OpenSamplingView
        {
            get { return _openSamplingView; }
            set
            {
                _openSamplingView = value;
                OnPropertyChanged("OpenSamplingView");
            }
        }

        public bool CloseSamplingView
        {
            get { return _closeSamplingView; }
            set
            {
                _closeSamplingView = value;
                OnPropertyChanged("CloseSamplingView");
            }
        }

        public bool RecorderStopped
        {
            get { return _recorderStopped; }
            set
            {
                _recorderStopped = value;
                OnPropertyChanged("RecorderStopped");
            }
        }

        private ParameterEditViewModel _samplingTotalTimeViewModel;

        /// <summary>
        /// Created lazily with two decimal places; the sampling period editor also uses two, and
        /// the sample count editor uses zero because the count is a whole number.
        /// </summary>
        public ParameterEditViewModel TotalTimeViewModel
        {
            get { return _samplingTotalTimeViewModel ?? (_samplingTotalTimeViewModel = new ParameterEditViewModel { DecimalPlaces = 2 }); }
        }

        private ParameterEditViewModel _samplingPeriodViewModel;
        public ParameterEditViewModel SamplingPeriodViewModel
        {
            get { return _samplingPeriodViewModel ?? (_samplingPeriodViewModel = new ParameterEditViewModel { DecimalPlaces =  2}); }
        }

        private ParameterEditViewModel _maxNumberOfSamplesViewModel;
        public ParameterEditViewModel MaxNumberOfSamplesViewModel
        {
            get { return _maxNumberOfSamplesViewModel ?? (_maxNumberOfSamplesViewModel = new ParameterEditViewModel { DecimalPlaces = 0 }); }
        }

        /// <summary>
        /// The open button hides itself and shows the close button; the close handler below
        /// reverses this.
        /// </summary>
        private void OnButtonOpenSamplingViewClicked()
        {
            OpenSamplingView = false;
            CloseSamplingView = true;
        }

        private void OnButtonCloseSamplingViewClicked()
        {
            OpenSamplingView = true;
            CloseSamplingView = false;
        }

        /// <summary>
        /// Sampling period and sample count both feed the total time, so after either one changes,
        /// the total time editor reloads its data from the model; a null parameter in the event
        /// args skips all of this work.
        /// </summary>
        private void OnSamplingPeriodChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            if (e.Parameter != null)
            {
                if (_triggersViewModel != null)
                {
                    // The triggers view model's preceding-samples ratio and preceding time depend
                    // on the sampling settings, so they are recomputed before the editor reloads;
                    // this step is skipped when no triggers view model was given.
                    _triggersViewModel.UpdatePrecedingSamplesRatio();
                    _triggersViewModel.ReadPrecedingTime();
                }
                TotalTimeViewModel.InitModelData();
                OnTotalTimeChanged();
            }
        }

        /// <summary>
        /// Takes the same path as a sampling period change: triggers first, then the total time
        /// editor, then TotalTimeChanged.
        /// </summary>
        private void OnMaxNumberOfSamplesChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            if (e.Parameter != null)
            {
                if (_triggersViewModel != null)
                {
                    _triggersViewModel.UpdatePrecedingSamplesRatio();
                    _triggersViewModel.ReadPrecedingTime();
                }
                TotalTimeViewModel.InitModelData();
                OnTotalTimeChanged();
            }
        }

        /// <summary>
        /// Runs the other way round: a total time change reloads the sampling period editor rather
        /// than the total time editor, then raises TotalTimeChanged.
        /// </summary>
        private void OnTotalTimeChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            if (e.Parameter != null)
            {
                if (_triggersViewModel != null)
                {
                    _triggersViewModel.UpdatePrecedingSamplesRatio();
                    _triggersViewModel.ReadPrecedingTime();
                }
                SamplingPeriodViewModel.InitModelData();
                OnTotalTimeChanged();
            }
        }

        private void OnDataRecorderManagerControlStateChange(object sender, DataRecorderControlStateChangedEventArgs args)
        {
            UpdateDataRecorderControlState(args.NewState);
        }

        /// <summary>
        /// Copies the delegate into a local so that the null check and the call both use the same
        /// handler list.
        /// </summary>
        private void OnTotalTimeChanged()
        {
            EventHandler handler = TotalTimeChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Hides the labels on all three editors. A null configuration keeps the models built
        /// earlier, which are null on the first call, and hands them to InitModel again.
        /// </summary>
        public void InitDataRecorderConfiguration(DataRecorderConfigurationProxy configuration)
        {
            SamplingPeriodViewModel.ShowLabel = false;
            TotalTimeViewModel.ShowLabel = false;
            MaxNumberOfSamplesViewModel.ShowLabel = false;

            if (configuration != null)
            {
                _dataRecorderConfiguration = configuration;
                // All three models read and write the same Sampling object, and each one listens
                // only to its own change event on it.
                _totalTimeModel = new SamplingParameterModel(SamplingParameterType.TotalTime, _dataRecorderConfiguration.Sampling);
                _samplingPeriodModel = new SamplingParameterModel(SamplingParameterType.SamplingPeriod, _dataRecorderConfiguration.Sampling);
                _maxNumberOfSamplesModel = new SamplingParameterModel(SamplingParameterType.MaxNbOfSamples, _dataRecorderConfiguration.Sampling);
            }
            TotalTimeViewModel.InitModel(_totalTimeModel);
            SamplingPeriodViewModel.InitModel(_samplingPeriodModel);
            MaxNumberOfSamplesViewModel.InitModel(_maxNumberOfSamplesModel);
        }

        /// <summary>
        /// Asks each editor to update its invalid value, in the order period, sample count, total
        /// time; each getter creates its editor first if needed.
        /// </summary>
        public void UpdateInvalidSettings()
        {
            if (SamplingPeriodViewModel != null)
            {
                SamplingPeriodViewModel.UpdateInvalidValue();
            }

            if (MaxNumberOfSamplesViewModel != null)
            {
                MaxNumberOfSamplesViewModel.UpdateInvalidValue();
            }

            if (TotalTimeViewModel != null)
            {
                TotalTimeViewModel.UpdateInvalidValue();
            }
        }

        /// <summary>
        /// Undefined is treated as stopped; any state not listed here leaves RecorderStopped as it
        /// was.
        /// </summary>
        private void UpdateDataRecorderControlState(DataRecorderManagerProxy.DataRecorderControlState state)
        {
            switch (state)
            {
                case DataRecorderManagerProxy.DataRecorderControlState.Undefined:
                case DataRecorderManagerProxy.DataRecorderControlState.Stopped:
                    RecorderStopped = true;
                    break;
                case DataRecorderManagerProxy.DataRecorderControlState.Running:
                    RecorderStopped = false;
                    break;
            }
        }

        /// <summary>
        /// Order of steps: the editors reload from their models, the stopped flag is synced with
        /// the recorder's current state, and only then are change handlers attached so that later
        /// changes propagate.
        /// </summary>
        public override bool Show()
        {
            TotalTimeViewModel.InitModelData();
            MaxNumberOfSamplesViewModel.InitModelData();
            SamplingPeriodViewModel.InitModelData();
            UpdateDataRecorderControlState();
            RegisterForEvents();
            return base.Show();
        }

        /// <summary>
        /// Detaches all handlers, so a hidden panel no longer reacts to sampling changes or
        /// recorder state changes.
        /// </summary>
        public override bool Hide()
        {
            UnregisterEvents();
            return base.Hide();
        }

        private void RegisterForEvents()
        {
            // Removing the handlers first keeps a repeated Show from attaching each handler twice;
            // removing a handler that is not attached has no effect.
            UnregisterEvents();

            if (_totalTimeModel != null)
            {
                _totalTimeModel.Changed += OnTotalTimeChanged;
            }

            if (_samplingPeriodModel != null)
            {
                _samplingPeriodModel.Changed += OnSamplingPeriodChanged;
            }

            if (_maxNumberOfSamplesModel != null)
            {
                _maxNumberOfSamplesModel.Changed += OnMaxNumberOfSamplesChanged;
            }

            if (_dataRecorderManager != null)
            {
                _dataRecorderManager.ControlStateChange += OnDataRecorderManagerControlStateChange;
            }
        }

        /// <summary>
        /// GetControlState reports success through its return value; if it fails, or there is no
        /// manager, RecorderStopped keeps its current value.
        /// </summary>
        private void UpdateDataRecorderControlState()
        {
            if (_dataRecorderManager != null)
            {
                DataRecorderManagerProxy.DataRecorderControlState state;
                if (_dataRecorderManager.GetControlState(out state))
                {
                    UpdateDataRecorderControlState(state);
                }
            }
        }

        private void UnregisterEvents()
        {
            if (_totalTimeModel != null)
            {
                _totalTimeModel.Changed -= OnTotalTimeChanged;
            }

            // The sampling period handler is removed only when the model reports that its Changed
            // event has a subscriber; the other two models are unsubscribed without that check.
            if (_samplingPeriodModel != null && _samplingPeriodModel.IsChangedEventRegistered())
            {
                _samplingPeriodModel.Changed -= OnSamplingPeriodChanged;
            }

            if (_maxNumberOfSamplesModel != null)
            {
                _maxNumberOfSamplesModel.Changed -= OnMaxNumberOfSamplesChanged;
            }

            if (_dataRecorderManager != null)
            {
                _dataRecorderManager.ControlStateChange -= OnDataRecorderManagerControlStateChange;
            }
        }
    }
}
