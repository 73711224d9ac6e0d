/*
 * Builds the SSI absolute encoder sub-page from three child views. The encoding view is always the
 * same, while the data-bits and advanced views have classes that depend on the SSI encoder
 * revision reported by the device info. Initialize creates the revision views, then initializes
 * encoding, data bits, advanced and finally the base sub-pages, stopping at the first failure.
 * Show follows the same order after base.Show. Both revision views are created in the same branch,
 * so they are either both set or both left null.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.SsiEncoder;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages
{
    public class SsiAbsoluteEncoderViewModel : SensorViewModelBase
    {
        #region fields
        private SsiEncodingViewModel _ssiEncodingViewModel;
        private UiElementViewModel _dataBitsViewModel;
        private UiElementViewModel _advancedViewModel;
        #endregion // fields

        #region Constructor
        public SsiAbsoluteEncoderViewModel() : base(SensorPredefinedFunctionality.SsiEncoder)
        {
        }
        #endregion //Constructor

        #region public properties
        public SsiEncodingViewModel SsiEncodingViewModel
        {
            get
            {
                return _ssiEncodingViewModel ?? (_ssiEncodingViewModel = CreateEncodingViewModel());
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the same object is
        /// assigned again; the same holds for AdvancedViewModel.
        /// </summary>
        public UiElementViewModel DataBitsViewModel
        {
            get
            {
                return _dataBitsViewModel;
            }
            set
            {
                _dataBitsViewModel = value;
                OnPropertyChanged("DataBitsViewModel");
            }
        }

        public UiElementViewModel AdvancedViewModel
        {
            get
            {
                return _advancedViewModel;
            }
            set
            {
                _advancedViewModel = value;
                OnPropertyChanged("AdvancedViewModel");
            }
        }
        #endregion // public properties

        #region helpers
        /// <summary>
        /// Built with the current SensorSelectionItem on first access and reused afterwards.
        /// </summary>
        private SsiEncodingViewModel CreateEncodingViewModel()
        {
            SsiEncodingViewModel result = new SsiEncodingViewModel(GetSensorSelectionItem());
            result.InitParent(this);
            return result;
        }
        #endregion // helpers

        #region overrides
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool result = SsiEncodingViewModel.Initialize(this, mode);

            // The revision views must exist before their Initialize calls below. If the revision
            // cannot be read, they stay null, and Initialize returns false.
            CreateFwDependentViewModels();
            if (result)
            {
                // The null check covers a revision that could not be read. AdvancedViewModel is
                // not checked below because CreateFwDependentViewModels sets it together with
                // DataBitsViewModel.
                result = DataBitsViewModel != null && DataBitsViewModel.Initialize(this, mode);
            }

            if (result)
            {//now the fw dependent views.
                result = AdvancedViewModel.Initialize(this, mode);
            }

            if (result)
            {//initialize for the sub pages.
                result = base.Initialize(source, mode);
            }
            return result;
        }

        /// <summary>
        /// Only Rev1 selects the revision 1 classes; every other revision number, including the
        /// Rev2 default, gives the revision 2 classes. Each call replaces both views with new
        /// instances.
        /// </summary>
        private void CreateFwDependentViewModels()
        {
            int revision;
            if (GetSsiAbsoluteEncoderRevision(out revision))
            {
                if (revision == (int)SsiEncoderRevision.Rev1)
                {
                    AdvancedViewModel = new SsiAdvancedRev1ViewModel(GetSensorSelectionItem());
                    DataBitsViewModel = new SSiDataBitsRev1ViewModel(GetSensorSelectionItem());
                    
                }
                else
                {
                    AdvancedViewModel = new SsiAdvancedRev2ViewModel(GetSensorSelectionItem());
                    DataBitsViewModel = new SSiDataBitsRev2ViewModel(GetSensorSelectionItem());
                }
                AdvancedViewModel.InitParent(this);
                DataBitsViewModel.InitParent(this);
            }
        }

        /// <summary>
        /// Returns false only when StartupWizardDeviceInfos is null, leaving revisionNumber at 0.
        /// Example: the device info is present but has no revision, so the result is true with
        /// Rev2.
        /// </summary>
        private bool GetSsiAbsoluteEncoderRevision(out int revisionNumber)
        {
            bool result = false;
            revisionNumber = 0;
            if (StartupWizardDeviceInfos != null)
            {
                if (StartupWizardDeviceInfos.GetSsiAbsoluteEncoderRevision(out revisionNumber))
                {
                    result = true;
                }
                else
                {//If this revision number does not exist at all, the default value (Rev2) is used.
                    revisionNumber = (int)SsiEncoderRevision.Rev2;
                    result = true;
                }

            }
            return result;
        }

        /// <summary>
        /// Assumes Initialize succeeded, because DataBitsViewModel and AdvancedViewModel are used
        /// here without a null check.
        /// </summary>
        public override bool Show()
        {
            bool result = base.Show();
            if (result)
            {
                result = SsiEncodingViewModel.Show();
            }

            if (result)
            {
                result = DataBitsViewModel.Show();
            }
            
            if (result)
            {
                result = AdvancedViewModel.Show();
            }
            return result;
        }
        #endregion // overrides
    }
}
