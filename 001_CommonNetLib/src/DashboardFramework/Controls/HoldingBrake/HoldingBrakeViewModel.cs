/*
 * Backs a holding brake panel that edits four drive parameters: brake rise time, brake fall time,
 * maximal voltage and reduced voltage, each shown through its own lazily created
 * ParameterEditViewModel. The framework is expected to call Initialize, then Show and Hide as the
 * panel appears and disappears, and Release at the end. Initialize takes each parameter's index
 * and subindex from the axis's DcsDeviceDrive and connects it through the AxisProxy. Show
 * refreshes editor data and starts low-priority auto-updates on the connected proxies, and Hide
 * stops them. IsHoldingBrakeSupported and IsVoltageSupported are derived during initialization and
 * tell the view what to hide or disable.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.Themes;
using CommonNetLib.CommunicationModel.Definitions;

namespace CommonNetLib.DashboardFramework.Controls.HoldingBrake
{
	public class HoldingBrakeViewModel: UiElementViewModel
	{
		#region member fields

		/// <summary>
		/// Source of AxisInfo and of all live connections; when null, AxisInfo is null and no Init
		/// step finds a drive description.
		/// </summary>
		private readonly AxisProxy _axisProxy;

		/// <summary>
		/// Set only by the second constructor; SearchParameter reads it when there is no axis
		/// proxy.
		/// </summary>
		private readonly ParameterDictionaryProxy _parameterDictionary;

		private bool _isHoldingBrakeSupported;

	    private bool _isVoltageSupported;

	    private bool _wideLayout;

	    /// <summary>
	    /// Editors for the four parameters, created on first read of the matching property and then
	    /// bound to the proxies or entries below.
	    /// </summary>
	    private ParameterEditViewModel _reactionRiseTimeViewModel;

		private ParameterEditViewModel _reactionFallTimeViewModel;

	    private ParameterEditViewModel _maximalVoltageViewModel;

		private ParameterEditViewModel _reducedVoltageViewModel;

		/// <summary>
		/// Live connections returned by AxisProxy.ConnectParameter; the Start and Stop update
		/// helpers act only on non-null ones, and the release steps null them after a successful
		/// disconnect.
		/// </summary>
		private ViewConnectedParameterProxy _reactionRiseTime;

		private ViewConnectedParameterProxy _reactionFallTime;

		private ViewConnectedParameterProxy _maximalVoltage;

		private ViewConnectedParameterProxy _reducedVoltage;

		/// <summary>
		/// Dictionary entries from SearchParameter, consulted by the voltage support checks when
		/// there is no axis or drive description.
		/// </summary>
		private ParameterEntryProxy _maximalVoltageParameter;

		private ParameterEntryProxy _reducedVoltageParameter;

	    /// <summary>
	    /// Theme dictionary loaded by InitResources and read by every label property.
	    /// </summary>
	    private ResourceDictionary _resourceDictionary;


	    #endregion

		#region construction

		/// <summary>
		/// Compact variant: WideLayout stays false, so MaxColumnWidth yields null, and
		/// ParameterDictionary stays null.
		/// </summary>
		public HoldingBrakeViewModel(AxisProxy axisProxy)
			:
			base("HoldingBrakeViewModel")
		{
		    // Assigning the default false raises no PropertyChanged because the setter compares
		    // first.
		    WideLayout = false;

            _axisProxy = axisProxy;
			
			// Must run in the constructor because the label properties index the resource
			// dictionary without a null check.
			InitResources();
		}

		/// <summary>
		/// Wide variant: sets WideLayout to true and keeps the dictionary that SearchParameter
		/// falls back to.
		/// </summary>
		public HoldingBrakeViewModel(ParameterDictionaryProxy parameterDictionary, AxisProxy axisProxy)
			:
            base("HoldingBrakeViewModel")
        {
		    WideLayout = true;

			_parameterDictionary = parameterDictionary;

		    _axisProxy = axisProxy;

            InitResources();
		}

        #endregion

		#region properties

	    /// <summary>
	    /// Null when no axis proxy was given, and then every dcsDeviceDrive lookup below is null
	    /// too.
	    /// </summary>
	    private IAxisInfo AxisInfo => _axisProxy?.AxisInfo;

        /// <summary>
        /// The voltage combobox is always displayed, but disabled when the voltage is unsupported.
        /// </summary>
	    public bool IsVoltageSupported
	    {
	        get { return _isVoltageSupported; }
	        // Raises PropertyChanged on every assignment, even an unchanged value, so each
	        // InitVoltageSupport call notifies the view.
	        set
	        {
	            _isVoltageSupported = value;
                OnPropertyChanged(nameof(IsVoltageSupported));
	        }
	    }
		/// <summary>
		/// Hides the Visibility of the entire UiElement if the configuration isn't supported.
		/// </summary>
		public bool IsHoldingBrakeSupported
		{
			get { return _isHoldingBrakeSupported; }
			// Initialize sets this to true first; only a failed connect or lookup of the rise or
			// fall time clears it, and voltage failures never do.
			private set
			{
				if (_isHoldingBrakeSupported != value)
				{
					_isHoldingBrakeSupported = value;
					OnPropertyChanged(nameof(IsHoldingBrakeSupported));
				}
			}
		}

        /// <summary>
        /// True: Used i.e. in the device wizard parameter saving dialog.
        /// </summary>
	    public bool WideLayout
	    {
	        get { return _wideLayout; }
	        private set
	        {
	            if (_wideLayout != value)
	            {
	                _wideLayout = value;
	                OnPropertyChanged(nameof(WideLayout));
	            }
	        }
	    }

        /// <summary>
        /// Sets the Width of the 2nd Grid column to * when in WideLayout.
        /// </summary>
        public string MaxColumnWidth
        {
            // Returns "*" in the wide variant and null in the compact one.
            get
            {
                string result = null;

                if (WideLayout)
                {
                    result = "*";
                }

                return result;
            }
        }

		/// <summary>
		/// The same axis proxy as _axisProxy; the Init and Release steps test it for null to choose
		/// between connecting and searching.
		/// </summary>
		public AxisProxy DtmAxis
		{
			get { return _axisProxy; }
		}

		public ParameterDictionaryProxy ParameterDictionary
		{
			get { return _parameterDictionary; }
		}

		public ParameterEditViewModel ReactionRiseTimeViewModel
		{
			// Creates the editor on first read through the private setter, which raises
			// PropertyChanged, and attaches it to this view model without a label; the getter thus
			// never returns null.
			get
			{
			    if (_reactionRiseTimeViewModel == null)
			    {
				    ReactionRiseTimeViewModel = new ParameterEditViewModel
				    {
					    ShowLabel = false
				    };

			        ReactionRiseTimeViewModel.InitParent(this, false);
			    }

			    return _reactionRiseTimeViewModel;
			}
		    private set
		    {
		        if (_reactionRiseTimeViewModel != value)
		        {
		            _reactionRiseTimeViewModel = value;
		            OnPropertyChanged(nameof(ReactionRiseTimeViewModel));
		        }
		    }
		}

		public ParameterEditViewModel ReactionFallTimeViewModel
		{
			get
			{
			    if (_reactionFallTimeViewModel == null)
			    {
				    ReactionFallTimeViewModel = new ParameterEditViewModel
				    {
					    ShowLabel = false
				    };

			        ReactionFallTimeViewModel.InitParent(this, false);
			    }

			    return _reactionFallTimeViewModel;
			}
		    private set
		    {
		        if (_reactionFallTimeViewModel != value)
		        {
		            _reactionFallTimeViewModel = value;
		            OnPropertyChanged(nameof(ReactionFallTimeViewModel));
		        }
		    }
		}

		public ParameterEditViewModel MaximalVoltageViewModel
		{
			// Unlike the reaction time editors, this writes the field directly, so creating the
			// editor raises no PropertyChanged.
			get
			{
			    if (_maximalVoltageViewModel == null)
			    {
                    _maximalVoltageViewModel = new ParameterEditViewModel { ShowLabel = false };
			        _maximalVoltageViewModel.InitParent(this, false);
			    }

			    return _maximalVoltageViewModel;
			}
		    private set
		    {
		        if (_maximalVoltageViewModel != value)
		        {
		            _maximalVoltageViewModel = value;
		            OnPropertyChanged(nameof(MaximalVoltageViewModel));
		        }
		    }
		}

		public ParameterEditViewModel ReducedVoltageViewModel
		{
			get
			{
			    if (_reducedVoltageViewModel == null)
			    {
                    _reducedVoltageViewModel = new ParameterEditViewModel { ShowLabel = false };
			        _reducedVoltageViewModel.InitParent(this, false);
			    }

			    return _reducedVoltageViewModel;
			}
		    private set
		    {
		        if (_reducedVoltageViewModel != value)
		        {
		            _reducedVoltageViewModel = value;
		            OnPropertyChanged(nameof(ReducedVoltageViewModel));
		        }
		    }
		}

	    private ResourceDictionary ResourceDictionary => _resourceDictionary;

	    #endregion

        #region methods

	    /// <summary>
	    /// Loads Themes/Generic.xaml from the executing assembly through a
	    /// "/AssemblyName;component/..." relative URI; the label properties read their texts from
	    /// it.
	    /// </summary>
	    private void InitResources()
	    {
		    _resourceDictionary = new ResourceDictionary
		    {
			    Source =
				    new Uri(
						"/" + Assembly.GetExecutingAssembly().GetName().Name +
						";component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute)
		    };
	    }
		/// <summary>
		/// All four Init steps run even after one fails, because &amp;= evaluates its right side;
		/// base.Initialize runs only when every step returned true. Without a drive description
		/// each step returns false, so the base is skipped and false is returned.
		/// </summary>
		public override bool Initialize(object source, UiElementInitializeMode mode)
		{
			var result = true;

			// Reset before the steps so a panel hidden by an earlier failed Initialize can
			// reappear once the parameters connect.
			IsHoldingBrakeSupported = true;

			result &= InitBrakeRiseTime();
			result &= InitBrakeFallTime();
		    result &= InitMaximalVoltage();
		    result &= InitReducedVoltage();

		    // Runs after the voltage steps because the support checks read the entries those steps
		    // may have stored.
		    InitVoltageSupport();

            if (result)
            {
                result = base.Initialize(source, mode);
            }

            return result;
		}

		/// <summary>
		/// Every release step runs; base.Release is called only if all four succeed, and the two
		/// voltage steps always report success.
		/// </summary>
		public override bool Release(object source, UiElementInitializeMode mode)
		{
			var result = true;

			result &= ReleaseBrakeRiseTime();
			result &= ReleaseBrakeFallTime();
		    result &= ReleaseMaximalVoltage();
		    result &= ReleaseReducedVoltage();

            if (result)
            {
                result = base.Release(source, mode);
            }

            return result;
		}

		private bool InitBrakeRiseTime()
		{
		    bool result = false;

		    var axisInfo = AxisInfo;
            // A missing axis info yields a null drive description, and the step returns false
            // without changing IsHoldingBrakeSupported.
            var dcsDeviceDrive = axisInfo?.DcsDeviceDrive;

			// Releases any earlier connection before connecting again, so Initialize can be
			// repeated.
			ReleaseBrakeRiseTime();

			if (dcsDeviceDrive != null)
			{
			    if (DtmAxis != null)
			    {
			        // On success the out field holds the live proxy that the editor is bound to
			        // and that Show auto-updates; the step then reports true whatever InitModel
			        // returns.
			        if (DtmAxis.ConnectParameter(dcsDeviceDrive.HoldingBrakeRiseTime.Index,
                        dcsDeviceDrive.HoldingBrakeRiseTime.SubIndex, out _reactionRiseTime))
			        {
			            ReactionRiseTimeViewModel.InitModel(_reactionRiseTime);

			            result = true;
			        }
					else
					{
						IsHoldingBrakeSupported = false;
					}
			    }
				else
			    {
			        ParameterEntryProxy paramEntry;
                    if (SearchParameter(dcsDeviceDrive.HoldingBrakeRiseTime.Index, dcsDeviceDrive.HoldingBrakeRiseTime.SubIndex, out paramEntry))
                    {
                        ReactionRiseTimeViewModel.InitModel(paramEntry);

                        result = true;
                    }
					else
					{
						IsHoldingBrakeSupported = false;
					}
			    }
			}
            return result;
		}

		private bool InitBrakeFallTime()
		{			
			bool result = false;

		    var axisInfo = AxisInfo;
		    var dcsDeviceDrive = axisInfo?.DcsDeviceDrive;

            ReleaseBrakeFallTime();

			if (dcsDeviceDrive != null)
			{
			    if (DtmAxis != null)
			    {
			        if (DtmAxis.ConnectParameter(dcsDeviceDrive.HoldingBrakeFallTime.Index, dcsDeviceDrive.HoldingBrakeFallTime.SubIndex, out _reactionFallTime))
			        {
			            // Here the result is InitModel's own return value, unlike the rise time
			            // step.
			            result = ReactionFallTimeViewModel.InitModel(_reactionFallTime);
			        }
			        else
			        {
			            IsHoldingBrakeSupported = false;
			        }
			    }
				else
			    {
			        ParameterEntryProxy paramEntry;
                    if (SearchParameter(dcsDeviceDrive.HoldingBrakeFallTime.Index, dcsDeviceDrive.HoldingBrakeFallTime.SubIndex, out paramEntry))
                    {
                        result = ReactionFallTimeViewModel.InitModel(paramEntry);
                    }
					else
					{
						IsHoldingBrakeSupported = false;
					}
			    }
			}

		    return result;
		}

	    private bool InitMaximalVoltage()
	    {
	        bool result = false;

	        var axisInfo = AxisInfo;
	        var dcsDeviceDrive = axisInfo?.DcsDeviceDrive;

            ReleaseMaximalVoltage();

	        if(dcsDeviceDrive != null)
            {
                if (DtmAxis != null)
                {
                    // A successful connect binds the editor; a failed one leaves it unbound
                    // without changing IsHoldingBrakeSupported.
                    if (DtmAxis.ConnectParameter(dcsDeviceDrive.HoldingBrakeMaximalVoltage.Index, dcsDeviceDrive.HoldingBrakeMaximalVoltage.SubIndex, out _maximalVoltage))
                    {
                        MaximalVoltageViewModel.InitModel(_maximalVoltage);
                    }

                    // Reports true whenever a drive description exists, even if connecting fails;
                    // whether the voltage can be edited is decided later by InitVoltageSupport, so
                    // a voltage failure neither fails Initialize nor hides the panel.
                    result = true;
                }
				else
                {
                    if (SearchParameter(dcsDeviceDrive.HoldingBrakeMaximalVoltage.Index, dcsDeviceDrive.HoldingBrakeMaximalVoltage.SubIndex, out _maximalVoltageParameter))
                    {
                        MaximalVoltageViewModel.InitModel(_maximalVoltageParameter);
                    }

                    result = true;
                }
            }		    
            return result;
	    }

		private bool InitReducedVoltage()
		{
		    bool result = false;

		    var axisInfo = AxisInfo;
		    var dcsDeviceDrive = axisInfo?.DcsDeviceDrive;

            ReleaseReducedVoltage();

		    if (dcsDeviceDrive != null)
		    {
		        if (DtmAxis != null)
		        {
		            // Same pattern as the maximal voltage step: a connection failure only leaves
		            // the editor unbound.
		            if (DtmAxis.ConnectParameter(dcsDeviceDrive.HoldingBrakeReducedVoltage.Index, dcsDeviceDrive.HoldingBrakeReducedVoltage.SubIndex, out _reducedVoltage))
		            {
		                ReducedVoltageViewModel.InitModel(_reducedVoltage);
		            }

		            result = true;
		        }
				else
		        {
		            if (SearchParameter(dcsDeviceDrive.HoldingBrakeReducedVoltage.Index, dcsDeviceDrive.HoldingBrakeReducedVoltage.SubIndex, out _reducedVoltageParameter))
		            {
		                ReducedVoltageViewModel.InitModel(_reducedVoltageParameter);
		            }

                    result = true;
                }
            }

		    return result;
		}

	    private void InitVoltageSupport()
	    {
	        // Both voltage parameters must be supported; e.g. maximal supported but reduced not
	        // gives false, which disables the voltage combobox.
	        if (IsMaximalVoltageSupported() && IsReducedVoltageSupported())
	        {
	            IsVoltageSupported = true;
	        }
	        else
	        {
	            IsVoltageSupported = false;
	        }
	    }

	    private bool IsMaximalVoltageSupported()
	    {
	        bool result = false;
            var axisInfo = AxisInfo;
	        var dcsDeviceDrive = axisInfo?.DcsDeviceDrive;

            // With axis and drive description the connection manager is asked (false if it is
            // null); otherwise the IsSupported flag of an entry stored by SearchParameter decides,
            // and with neither the result is false.
            if (DtmAxis != null && dcsDeviceDrive != null)
	        {
	            if (DtmAxis.ConnectionManager != null)
	            {
	                result = DtmAxis.ConnectionManager.IsParameterSupported(dcsDeviceDrive.HoldingBrakeMaximalVoltage.Index, dcsDeviceDrive.HoldingBrakeMaximalVoltage.SubIndex);
	            }
	        }
	        else if (_maximalVoltageParameter != null)
	        {
	            result = _maximalVoltageParameter.IsSupported;
	        }

	        return result;
	    }

        private bool IsReducedVoltageSupported()
        {
            bool result = false;
            var axisInfo = AxisInfo;
            var dcsDeviceDrive = axisInfo?.DcsDeviceDrive;

            // Same rule as the maximal voltage check, applied to the reduced voltage parameter.
            if (DtmAxis != null && dcsDeviceDrive != null)
			{
			    if (DtmAxis.ConnectionManager != null)
			    {
			        result = DtmAxis.ConnectionManager.IsParameterSupported(dcsDeviceDrive.HoldingBrakeReducedVoltage.Index, dcsDeviceDrive.HoldingBrakeReducedVoltage.SubIndex);
			    }
			}
            else if (_reducedVoltageParameter != null)
            {
                result = _reducedVoltageParameter.IsSupported;
            }

            return result;
        }

        private bool ReleaseMaximalVoltage()
	    {
	        // Clears the field only when DisconnectParameter succeeds; without an axis the stored
	        // dictionary entry is just forgotten. Always reports success.
	        if (DtmAxis != null)
	        {
	            if (_maximalVoltage != null)
	            {
	                if (DtmAxis.DisconnectParameter(_maximalVoltage))
	                {
	                    _maximalVoltage = null;
	                }
	            }
	        }
			else
	        {
                _maximalVoltageParameter = null;
	        }

	        return true;
	    }

		private bool ReleaseReducedVoltage()
        {
            if (DtmAxis != null)
            {
                if (_reducedVoltage != null)
                {
                    if (DtmAxis.DisconnectParameter(_reducedVoltage))
                    {
                        _reducedVoltage = null;
                    }
                }
            }
			else
            {
                _reducedVoltageParameter = null;
            }

            return true;
        }

	    private bool ReleaseBrakeRiseTime()
        {
            var result = false;

            // Short-circuits when there is no axis; a false result here makes Release skip
            // base.Release.
            if (DtmAxis != null && DtmAxis.DisconnectParameter(_reactionRiseTime))
			{
			    _reactionRiseTime = null;
			    result = true;
			}
            return result;
        }

	    private bool ReleaseBrakeFallTime()
        {
            var result = false;

            // Nests the checks but behaves like the rise time release: false without an axis or on
            // a failed disconnect.
            if (DtmAxis != null)
			{
			    if (DtmAxis.DisconnectParameter(_reactionFallTime))
			    {
			        _reactionFallTime = null;

			        result = true;
			    }
			}
            return result;
        }

        /// <summary>
        /// Recomputes IsVoltageSupported without reconnecting or reinitializing any parameter.
        /// </summary>
        public void UpdateFunctionalitySupport()
        {
            InitVoltageSupport();
        }

        /// <summary>
        /// Editor data is reset first, then voltage support is recomputed, then low-priority
        /// auto-updates start for connected proxies only; unconnected ones have null proxies and
        /// are skipped. Always returns true.
        /// </summary>
        public override bool Show()
        {
            InitModelData();

            InitVoltageSupport();

            StartReactionRiseTimeUpdate();
            StartReactionFallTimeUpdate();
            StartMaximalVoltageUpdate();
            StartReducedVoltageUpdate();

            return true;
        }

        /// <summary>
        /// Stops auto-updates only; the connections stay open until Release.
        /// </summary>
        public override bool Hide()
        {
            StopReactionRiseTimeUpdate();
            StopReactionFallTimeUpdate();
            StopMaximalVoltageUpdate();
            StopReducedVoltageUpdate();

            return true;
        }

        private void StartMaximalVoltageUpdate()
        {
            if (_maximalVoltage != null)
            {
                // Only proxies still connected are started; a parameter that failed to connect is
                // never auto-updated.
                _maximalVoltage.StartAutoUpdate(ViewConnectedParameterPriority.Low);
            }
        }

        private void StartReducedVoltageUpdate()
        {
            if (_reducedVoltage != null)
            {
                _reducedVoltage.StartAutoUpdate(ViewConnectedParameterPriority.Low);
            }
        }

        private void StartReactionFallTimeUpdate()
        {
            if (_reactionFallTime != null)
            {
                _reactionFallTime.StartAutoUpdate(ViewConnectedParameterPriority.Low);
            }
        }

        private void StartReactionRiseTimeUpdate()
        {
            if (_reactionRiseTime != null)
            {
                _reactionRiseTime.StartAutoUpdate(ViewConnectedParameterPriority.Low);
            }
        }

        private void StopReactionFallTimeUpdate()
        {
            if (_reactionFallTime != null)
            {
                _reactionFallTime.StopAutoUpdate();
            }
        }

        private void StopReactionRiseTimeUpdate()
        {
            if (_reactionRiseTime != null)
            {
                _reactionRiseTime.StopAutoUpdate();
            }
        }

        private void StopMaximalVoltageUpdate()
        {
            if (_maximalVoltage != null)
            {
                _maximalVoltage.StopAutoUpdate();
            }
        }

        private void StopReducedVoltageUpdate()
        {
            if (_reducedVoltage != null)
            {
                _reducedVoltage.StopAutoUpdate();
            }
        }

        /// <summary>
        /// Initializing Parameters is a separate method, because some sources want to initialize all parameters with default values.
        /// After this initialization the parameters are updated from the connected axis.
        /// </summary>
        private void InitModelData()
		{
            // Each helper reads its editor property, whose getter creates a missing editor, so all
            // four editors exist after this call.
            InitRiseTimeModelData();
            InitFallTimeModelData();
            InitMaximalVoltageModelData();
            InitReducedVoltageModelData();
		}

		private void InitFallTimeModelData()
		{
		    if (ReactionFallTimeViewModel != null)
		    {
		        ReactionFallTimeViewModel.InitModelData();
		    }
		}

		private void InitRiseTimeModelData()
		{
		    if (ReactionRiseTimeViewModel != null)
		    {
		        ReactionRiseTimeViewModel.InitModelData();
		    }
		}

        private void InitMaximalVoltageModelData()
        {
            if (MaximalVoltageViewModel != null)
            {
                MaximalVoltageViewModel.InitModelData();
            }
        }
        private void InitReducedVoltageModelData()
        {
            if (ReducedVoltageViewModel != null)
            {
                ReducedVoltageViewModel.InitModelData();
            }
        }

		/// <summary>
		/// Searches the axis proxy first and only uses the parameter dictionary when there is no
		/// axis; returns false with a null entry when neither exists or the index and subindex are
		/// not found.
		/// </summary>
		private bool SearchParameter(ushort index, byte subIndex, out ParameterEntryProxy parameterEntry)
		{
			bool result = false;

			if (_axisProxy != null)
			{
				// search the parameter in the drives ParameterDictionary
				parameterEntry = _axisProxy.SearchParameter(index, subIndex);

				if (parameterEntry != null)
				{
					result = true;
				}
			}
		    else if (ParameterDictionary != null)
		    {
		        parameterEntry = ParameterDictionary.SearchParameter(index, subIndex);
                if (parameterEntry != null)
		        {
		            result = true;
		        }
		    }
		    else
		    {
		        parameterEntry = null;
		    }

			return result;
		}

		public string ReactionTimeLabel
		{
			get
			{
				string result = string.Empty;
				// Returns an empty string when the theme has no entry for the key; the other label
				// properties follow the same pattern with their own keys.
				if (ResourceDictionary.Contains(ResourceKeys.LabelReactionTime))
				{
					result = (string)ResourceDictionary[ResourceKeys.LabelReactionTime];
				}
				return result;
			}
		}

		public string RisingLabel
		{
			get
			{
				string result = string.Empty;
				if (ResourceDictionary.Contains(ResourceKeys.LabelRising))
				{
					result = (string)ResourceDictionary[ResourceKeys.LabelRising];
				}
				return result;
			}
		}

		public string FallingLabel
		{
			get
			{
				string result = string.Empty;
				if (ResourceDictionary.Contains(ResourceKeys.LabelFalling))
				{
					result = (string)ResourceDictionary[ResourceKeys.LabelFalling];
				}
				return result;
			}
		}

		public string MaximalLabel
		{
			get
			{
				string result = string.Empty;
				if (ResourceDictionary.Contains(ResourceKeys.LabelMaximal))
				{
					result = (string)ResourceDictionary[ResourceKeys.LabelMaximal];
				}
				return result;
			}
		}
		public string ReducedLabel
		{
			get
			{
				string result = string.Empty;
				if (ResourceDictionary.Contains(ResourceKeys.LabelReduced))
				{
					result = (string)ResourceDictionary[ResourceKeys.LabelReduced];
				}
				return result;
			}
		}
		public string VoltageLabel
		{
			get
			{
				string result = string.Empty;
				if (ResourceDictionary.Contains(ResourceKeys.LabelVoltage))
				{
					result = (string)ResourceDictionary[ResourceKeys.LabelVoltage];
				}
				return result;
			}
		}

		/// <summary>
		/// Reloads model data only into editors whose IsValid is false, leaving valid edits as they
		/// are.
		/// </summary>
		public void ResetInvalidValues()
		{
            ResetReactionFallTimeInvalidValue();
			ResetReactionRiseTimeInvalidValue();
			ResetMaximalVoltageInvalidValue();
			ResetReducedVoltageInvalidValue();
		}

        private void ResetReactionRiseTimeInvalidValue()
        {
            if (ReactionRiseTimeViewModel != null && !ReactionRiseTimeViewModel.IsValid)
            {
                ReactionRiseTimeViewModel.InitModelData();
            }
        }

        private void ResetReactionFallTimeInvalidValue()
        {
            if (ReactionFallTimeViewModel != null && !ReactionFallTimeViewModel.IsValid)
            {
                ReactionFallTimeViewModel.InitModelData();
            }
        }

        private void ResetMaximalVoltageInvalidValue()
		{
			if (MaximalVoltageViewModel != null && !MaximalVoltageViewModel.IsValid)
			{
				MaximalVoltageViewModel.InitModelData();
			}
		}

		private void ResetReducedVoltageInvalidValue()
		{
			if (ReducedVoltageViewModel != null && !ReducedVoltageViewModel.IsValid)
			{
				ReducedVoltageViewModel.InitModelData();
			}
		}

		#endregion
	}
}
