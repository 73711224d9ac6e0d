/*
 * Models a receive PDO as a tree grid row whose attributed properties become the Name, COB-ID,
 * Valid, Transmission and Bytes columns. After the base class stores the Pdo, the constructor
 * binds the RxPdo's COB-ID and transmission type proxies to edit and combo view models. It also
 * links the validity view model to the PDO itself. InitModelData later refreshes those view models
 * and cascades to every MappedParameterModel child. The byte statistic text is recomputed whenever
 * the base class adds or deletes a child parameter.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.Annotations;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Controls.TreeGridCtrl;
using CommonNetLib.Controls.TreeGridCtrl.Classes;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Events;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Pdo;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Controls;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Mapping;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ReceivePdos.Mapping
{
    public class RxPdoParameterModel : PdoParameterModel
    {
        #region Private Member
        private string _name;
        private string _bytesStat;
        private ParameterEntryProxy _cobIdProxy;
        private ParameterEntryProxy _transmissionProxy;
        private ParameterEditViewModel _cobIdViewModel;
        private ParameterComboViewModel _transmissionViewModel;
        private PdoBooleanViewModel _pdoValid;
        #endregion

        #region Constructor

        /// <summary>
        /// The base constructor has already stored pdo, so InitializeModels can read Pdo here.
        /// </summary>
        public RxPdoParameterModel(Pdo pdo) : base(pdo)
        {
            InitializeModels();
        }
        #endregion

        #region Prperties

        
        [TreeGridDataColumn(DisplayName = "", IsReadOnly = true, CanUserSort = false, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center, CanUserResize = true, Width = "Star", MinWidth = "85")]
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value; OnPropertyChanged("Name");
            }
        }

        public ParameterEntryProxy CobId
        {
            get { return _cobIdProxy; }
            set { _cobIdProxy = value; OnPropertyChanged("CobId");}
        }


        /// <summary>
        /// Created lazily on first access as a CobIdParameterEditViewModel, though exposed as the
        /// base edit view model type.
        /// </summary>
        [TreeGridDataColumn(DisplayName = "COB-ID", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Stretch, CanUserSort = false, CanUserResize = true, MinWidth = "123", Width = "123")]
        public ParameterEditViewModel CobIdViewModel => _cobIdViewModel ?? (_cobIdViewModel = new CobIdParameterEditViewModel());

        public ParameterEntryProxy Transmission
        {
            get { return _transmissionProxy; } 
            set { _transmissionProxy = value; OnPropertyChanged("Transmission");}
        }


        [TreeGridDataColumn(DisplayName = "Valid", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center, CanUserSort = false, CanUserResize = false, MinWidth = "38", Width = "38")]
        public PdoBooleanViewModel PdoValid
        {
            // Created lazily on first read, so InitializeModels can configure it before anything
            // is assigned.
            get { return _pdoValid ?? (_pdoValid = new PdoBooleanViewModel()); }
            set
            {
                _pdoValid = value;
                OnPropertyChanged("PdoValid");
            }
        }


        [TreeGridDataColumn(DisplayName = "Transmission", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Stretch, CanUserSort = false, CanUserResize = false, MinWidth = "190", Width = "190")]
        public ParameterComboViewModel TransmissionViewModel => _transmissionViewModel ?? (_transmissionViewModel = new ParameterComboViewModel());


        [TreeGridDataColumn(DisplayName = "Bytes", IsReadOnly = true, VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center, CanUserSort = false, CanUserResize = false, MinWidth = "45", Width = "45")]
        public string BytesStat
        {
            get { return _bytesStat; } 
            set { _bytesStat = value; OnPropertyChanged("BytesStat"); }
        }
        #endregion

        private void InitializeModels()
        {
            // These settings on the three view models are applied even when the Pdo is not an
            // RxPdo.
            PdoValid.IsWritable = true;
            CobIdViewModel.ShowLabel = false;
            TransmissionViewModel.ShowLabel = false;

            // When the Pdo is not an RxPdo, Name, CobId, Transmission and BytesStat stay null and
            // the view models are never bound to a model.
            RxPdo pd = Pdo as RxPdo;
            if (pd != null)
            {
                Name = pd.Name;
                CobId = pd.CobId;
                Transmission = pd.TransmissionType;

                // The view models are bound to the proxies only here; assigning CobId or
                // Transmission later only raises change notification.
                CobIdViewModel.InitModel(CobId);
                TransmissionViewModel.InitModel(Transmission);
                PdoValid.InitModel(pd);

                UpdateBytesStatistics();
            }
        }

        public override void InitModelData()
        {
            CobIdViewModel.InitModelData();
            TransmissionViewModel.InitModelData();
            // Children that are not MappedParameterModel rows are skipped by the null-conditional
            // call.
            foreach (TreeGridRowModel m in ChildRows)
            {
                (m as MappedParameterModel)?.InitModelData();
            }
        }

        protected override void UpdateBytesStatistics()
        {
            if (Pdo != null)
            {
                // For example, 3 used bytes in an 8-byte PDO give "3 of 8"; with no Pdo the
                // previous text is kept.
                BytesStat = $@"{Pdo.UsedNumberOfBytes} of {Pdo.MaxNumberOfBytes}";

            }
        }
    }
}
