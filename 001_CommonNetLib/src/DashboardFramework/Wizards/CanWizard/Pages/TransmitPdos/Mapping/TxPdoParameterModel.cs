/*
 * Tree-grid row model for one transmit PDO. The constructor wraps the PDO's name, COB-ID,
 * transmission type, inhibit time, and valid and RTR flags in editor view models, and computes a
 * used-bytes summary. Properties marked with TreeGridDataColumn define the row's columns. The
 * inhibit-time editor is writable only for transmission types 254 and 255. This is re-checked
 * whenever the transmission parameter raises Changed and in InitModelData, which loads values into
 * the editors and into every mapped-parameter child row.
 */
namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.TransmitPdos.Mapping
{
    using CommonNetLib.Common;
    using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
    using CommonNetLib.Controls.Parameters.Classes;
    using CommonNetLib.Controls.Parameters;
    using CommonNetLib.Controls.TreeGridCtrl.Classes;
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.MappableParameter;
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Pdo;
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Controls;
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Classes;
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Mapping;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
    using System.Windows;
    using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary;

    public class TxPdoParameterModel : PdoParameterModel
    {
        /// <summary>
        /// Back display-only columns; they stay null until InitializeModels or
        /// UpdateBytesStatistics sets them.
        /// </summary>
        private string _name ;
        private string _bytesStat;

        /// <summary>
        /// Parameter entries taken from the TxPdo; the editor view models below are created lazily
        /// by their properties and bound to these entries.
        /// </summary>
        private ParameterEntryProxy _cobIdProxy ;
        private ParameterEntryProxy _transmissionProxy ;

        private CobIdParameterEditViewModel _cobIdViewModel;
        private InhibitTimeParameterEditViewModel _inhibitViewModel;
        private ParameterComboViewModel _transmissionViewModel;
        private RtrActiveViewModel _rtrActive;
        private PdoBooleanViewModel _pdoValid;
        /// <summary>
        /// Wrapper around the PDO's inhibit-time entry, created only when the PDO has one.
        /// </summary>
        private InhibitTimeParameterModel  _inhibitTimeParameterModel ;

        #region Public Methods

        /// <summary>
        /// InitializeModels reads the PDO back through this.Pdo after the base constructor has run.
        /// </summary>
        public TxPdoParameterModel(Pdo pdo) : base(pdo)
        {
            this.InitializeModels();
        }

        #endregion
    
        #region Public properties
    
        /// <summary>
        /// The empty display name leaves this column without header text, and the star width lets
        /// it take the remaining space.
        /// </summary>
        [TreeGridDataColumn(DisplayName = "", 
                            IsReadOnly = true, 
                            CanUserSort = false, 
                            HorizontalAlignment = HorizontalAlignment.Left, 
                            VerticalAlignment = VerticalAlignment.Center, 
                            CanUserResize = true, 
                            Width="Star", 
                            MinWidth = "85")]
        public string Name
        {
            get
            {
                return (_name);
            }
            set
            {
                _name = value; 
                this.OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Setting CobId only stores the entry and notifies; the COB-ID editor is bound to it once,
        /// in InitializeModels.
        /// </summary>
        public ParameterEntryProxy CobId
        {
            get
            {
                return (_cobIdProxy);
            }
            set
            {
                _cobIdProxy = value;
                this.OnPropertyChanged("CobId");
            }
        }

        [TreeGridDataColumn(DisplayName = "COB-ID", 
                            VerticalAlignment = VerticalAlignment.Center, 
                            HorizontalAlignment = HorizontalAlignment.Stretch, 
                            CanUserSort = false,
                            CanUserResize = true,
                            MinWidth = "123",
                            Width = "123")]
        public ParameterEditViewModel CobIdViewModel
        {
            // Created on first read; the instance is a CobIdParameterEditViewModel exposed as the
            // base editor type.
            get
            {
                return _cobIdViewModel ?? (_cobIdViewModel = new CobIdParameterEditViewModel());
            }
        }

        public ParameterEntryProxy Transmission
        {
            get
            {
                return (_transmissionProxy);
            }
            set
            {
                _transmissionProxy = value;
                this.OnPropertyChanged("Transmission");
            }
        }

        [TreeGridDataColumn(DisplayName = "Valid", 
                            VerticalAlignment = VerticalAlignment.Center, 
                            HorizontalAlignment = HorizontalAlignment.Center, 
                            CanUserSort = false,
                            CanUserResize = false,
                            MinWidth = "38",
                            Width = "38")]
        public PdoBooleanViewModel PdoValid
        {
            // PdoValid and RtrActive can be replaced through setters that raise PropertyChanged;
            // the initial instances are bound to the PDO in InitializeModels.
            get
            {
                return (_pdoValid ?? (_pdoValid = new PdoBooleanViewModel()));
            }
            set
            {
                _pdoValid = value;
                this.OnPropertyChanged("PdoValid");
            }
        }

        [TreeGridDataColumn(DisplayName = "RTR", 
                            VerticalAlignment = VerticalAlignment.Center, 
                            HorizontalAlignment = HorizontalAlignment.Center, 
                            CanUserSort = false,
                            CanUserResize = false,
                            MinWidth = "38",
                            Width = "38")]
        public RtrActiveViewModel RtrActive
        {
            get
            {
                return _rtrActive ?? (_rtrActive = new RtrActiveViewModel());
            }
            set
            {
                _rtrActive = value;
                this.OnPropertyChanged("RtrActive");
            }
        }

    [TreeGridDataColumn(DisplayName = "Transmission", 
                            VerticalAlignment = VerticalAlignment.Center, 
                            HorizontalAlignment = HorizontalAlignment.Stretch, 
                            CanUserSort = false,
                            CanUserResize = false,
                            MinWidth = "190",
                            Width = "190")]
        public ParameterComboViewModel TransmissionViewModel
        {
            get
            {
                return _transmissionViewModel ?? (_transmissionViewModel = new ParameterComboViewModel());
            }
        }

        [TreeGridDataColumn(DisplayName = "Inhibit", 
                            VerticalAlignment = VerticalAlignment.Center, 
                            HorizontalAlignment = HorizontalAlignment.Stretch, 
                            CanUserSort = false,
                            CanUserResize = false,
                            MinWidth = "77",
                            Width = "77")]
        public ParameterEditViewModel InhibitViewModel
        {
            get
            {
                // Created as an InhibitTimeParameterEditViewModel; InitInhibitTime binds it to a
                // wrapper rather than to the raw inhibit entry.
                return _inhibitViewModel ?? (_inhibitViewModel = new InhibitTimeParameterEditViewModel());

            }
        }

        [TreeGridDataColumn(DisplayName = "Bytes", 
                            IsReadOnly = true,
                            VerticalAlignment = VerticalAlignment.Center, 
                            HorizontalAlignment = HorizontalAlignment.Center, 
                            CanUserSort = false,
                            CanUserResize = false,
                            MinWidth = "45",
                            Width = "45")]
        public string BytesStat
        {
            get
            {
                return (_bytesStat);
            }
            set
            {
                _bytesStat = value;
                this.OnPropertyChanged("BytesStat");
            }
        }

        #endregion

        #region Private Events

        /// <summary>
        /// Any change of the transmission parameter re-evaluates whether the inhibit time is
        /// editable.
        /// </summary>
        private void OnTransmissionTypeChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            UpdateInhibitTimeState();
        }
        
        #endregion

        #region Private Methods

        /// <summary>
        /// Flags and label settings apply even if the PDO is not a TxPdo; in that case the name,
        /// COB-ID, transmission and byte summary remain unset.
        /// </summary>
        private void InitializeModels()
        {
            this.PdoValid.IsWritable = true;
            this.RtrActive.IsWritable = true;

            this.CobIdViewModel.ShowLabel = false;
            this.TransmissionViewModel.ShowLabel = false;
            this.InhibitViewModel.ShowLabel = false;
            
            TxPdo pdo = this.Pdo as TxPdo;
            if (pdo != null)
            {
                this.Name = pdo.Name;
                this.CobId = pdo.CobId;
                this.Transmission = pdo.TransmissionType;
                
                // CobId and Transmission are assigned before their editors are initialized from
                // them, and the Changed subscription keeps inhibit editability in step with the
                // transmission type.
                this.CobIdViewModel.InitModel(this.CobId);
                this.TransmissionViewModel.InitModel(this.Transmission);
                this.Transmission.Changed += OnTransmissionTypeChanged;

                // A missing inhibit-time entry leaves the inhibit editor uninitialized.
                InitInhibitTime(pdo.InhibitTime);

                PdoValid.InitModel(pdo);
                this.RtrActive.InitModel(pdo);

                this.UpdateBytesStatistics();
            }
        }

        private void InitInhibitTime(ParameterEntryProxy inhibitTime)
        {
            if (inhibitTime != null)
            {
                _inhibitTimeParameterModel = new InhibitTimeParameterModel() { SourceParameterModel = inhibitTime };
                this.InhibitViewModel.InitModel(_inhibitTimeParameterModel);
                // The read-only presentation is set to Grayed once; after that,
                // UpdateInhibitTimeState only toggles IsWritable.
                this.InhibitViewModel.ReadOnlyMode = ReadOnlyMode.Grayed;
            }
        }

        /// <summary>
        /// Reads the transmission parameter's raw value into a long. For example, 254 or 255 makes
        /// the inhibit editor writable, while 1 makes it read-only. With no transmission entry,
        /// nothing changes.
        /// </summary>
        private void UpdateInhibitTimeState()
        {
            long transmissionType = 0;

            if (this.Transmission != null)
            {
                this.Transmission.GetRawValue(ref transmissionType);

                if ((transmissionType == 254) || (transmissionType == 255))
                {
                    this.InhibitViewModel.IsWritable = true;
                }
                else
                {
                    this.InhibitViewModel.IsWritable = false;
                }
            }
        }

        /// <summary>
        /// UpdateInhibitTimeState runs after the three editors are loaded; child rows that are not
        /// MappedParameterModel are skipped.
        /// </summary>
        public override void InitModelData()
        {
            this.CobIdViewModel.InitModelData();
            this.TransmissionViewModel.InitModelData();
            this.InhibitViewModel.InitModelData();
            
            this.UpdateInhibitTimeState();

            foreach (var model in this.ChildRows)
            {
                MappedParameterModel mappedParameterModel = model as MappedParameterModel;
                if (mappedParameterModel != null)
                {
                    mappedParameterModel.InitModelData();
                }
            }
    }

        /// <summary>
        /// Formats the PDO's used and maximum byte counts; for example, 3 used of 8 gives "3 of 8".
        /// With no PDO, the previous text is kept.
        /// </summary>
        protected override void UpdateBytesStatistics()
        {
            if (this.Pdo != null)
            {
                this.BytesStat = string.Format("{0} of {1}", this.Pdo.UsedNumberOfBytes, this.Pdo.MaxNumberOfBytes);
            }    
        }

        #endregion
    }
}
