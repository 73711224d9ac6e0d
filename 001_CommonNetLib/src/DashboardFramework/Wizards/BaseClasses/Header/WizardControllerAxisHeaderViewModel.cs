/*
 * Extends the wizard header view model with status properties for one controller and one axis.
 * Each property raises a property-change notification when set. Controller and Axis are assigned
 * from outside. Initialize in Minimized mode then copies their current communication status, CiA
 * 402 status and controller name into the bindable properties. Show subscribes to both proxies'
 * state-change events so later changes reach the same properties, and Hide removes those
 * subscriptions. Each Show adds one more subscription that only a Hide removes, so the two calls
 * belong in pairs.
 */
using System.Windows.Media;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Controller;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.Views.Definitions;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.Header
{
    public class WizardControllerAxisHeaderViewModel : WizardHeaderViewModel
    {
        /// <summary>
        /// Write-only from outside. Assign it before Initialize and Show, because both read it and
        /// skip their controller work while it is null.
        /// </summary>
        public ControllerProxy Controller { private get; set; }
        /// <summary>
        /// Write-only from outside. Initialize, Show and Hide all skip the axis work while it is
        /// null.
        /// </summary>
        public AxisProxy Axis { private get; set; }

        private string _description;
        private Cia402Status _cia402Status;
        private CommunicationStatus _communicationStatus;
        private TerminologyMode _terminologyMode;
        private ImageSource _headerImage;
        private bool _isVisibleAxisStatus;
        private string _axisLabel;

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        public Cia402Status Cia402Status
        {
            get { return _cia402Status; }
            set
            {
                _cia402Status = value;
                OnPropertyChanged("Cia402Status");
            }
        }

        public ImageSource HeaderImage
        {
            get
            {
                return _headerImage;
            }
            set
            {
                _headerImage = value;
                OnPropertyChanged("HeaderImage");
            }
        }

        public bool IsVisibleAxisStatus
        {
            get
            {
                return _isVisibleAxisStatus;
            }
            set
            {
                _isVisibleAxisStatus = value;
                OnPropertyChanged("IsVisibleAxisStatus");
            }
        }

        public string AxisLabel
        {
            get
            {
                return _axisLabel;
            }
            set
            {
                _axisLabel = value;
                OnPropertyChanged("AxisLabel");
            }
        }

        public CommunicationStatus CommunicationStatus
        {
            get { return _communicationStatus; }
            set
            {
                _communicationStatus = value;
                OnPropertyChanged("CommunicationStatus");
            }
        }

        public TerminologyMode TerminologyMode
        {
            get
            {
                return _terminologyMode;
            }
            set
            {
                _terminologyMode = value;
                OnPropertyChanged("TerminologyMode");
            }
        }

        /// <summary>
        /// Assigns through the property rather than the field, so bound views are notified. It runs
        /// on whatever thread the proxy raises the event on.
        /// </summary>
        private void OnCia402StateChanged(object sender, Cia402StatusChangedEventArgs e)
        {
            Cia402Status = e.NewStatus;
        }

        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs e)
        {
            CommunicationStatus = e.NewStatus;
        }

        /// <summary>
        /// Only Minimized mode seeds status and label from the proxies; other modes go straight to
        /// the base. Seeding happens before the base call, so the values are already set when base
        /// initialization runs.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Minimized)
            {
                InitControllerStatus();
                InitAxisStatus();
                InitLabel();
            }

            return base.Initialize(source, mode);
        }

        /// <summary>
        /// Label is inherited from the base view model and is left unchanged when no controller is
        /// assigned.
        /// </summary>
        private void InitLabel()
        {
            if (Controller != null)
            {
                Label = Controller.Name;
            }
        }

        private void InitControllerStatus()
        {
            if (Controller != null)
            {
                this.CommunicationStatus = Controller.CommunicationStatus;
            }
        }

        private void InitAxisStatus()
        {
            if (Axis != null)
            {
                this.Cia402Status = Axis.Cia402Status;
            }
        }

        /// <summary>
        /// Live updates are tied to visibility rather than initialization. A proxy assigned after
        /// Show is not subscribed until the next Show.
        /// </summary>
        public override bool Show()
        {
            if (Controller != null)
            {
                Controller.CommunicationStateChanged += OnCommunicationStateChanged;
            }
            if (Axis != null)
            {
                Axis.Cia402StateChanged += OnCia402StateChanged;
            }
            return base.Show();
        }

        /// <summary>
        /// Detaches from whichever proxies are assigned at the moment of the call, so Controller
        /// and Axis must stay the same between Show and Hide.
        /// </summary>
        public override bool Hide()
        {
            if (Controller != null)
            {
                Controller.CommunicationStateChanged -= OnCommunicationStateChanged;
            }
            if (Axis != null)
            {
                Axis.Cia402StateChanged -= OnCia402StateChanged;
            }
            return base.Hide();
        }
    }
}
