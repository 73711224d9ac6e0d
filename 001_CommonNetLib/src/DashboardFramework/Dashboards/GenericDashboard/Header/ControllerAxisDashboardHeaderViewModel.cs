/*
 * Keeps a dashboard header in step with a controller and an axis. Init stores both and copies the
 * controller's name and communication status and the axis's label and CiA 402 status into bindable
 * properties. Show subscribes to the two change events and Hide unsubscribes, so live updates
 * arrive only while the header is visible. Init hides a visible header before the swap and shows
 * it again afterwards, so the handlers move from the old objects to the new ones.
 */
using CommonNetLib.DashboardFramework.Dashboards.BaseClasses.Header;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Controller;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.Views.Definitions;

namespace CommonNetLib.DashboardFramework.Dashboards.GenericDashboard.Header
{
    /// <summary>
    /// Header of a tool's dashboard: the controller's name and communication status and the
    /// axis's label and CiA 402 status, updated while the header is shown.
    /// </summary>
    public class ControllerAxisDashboardHeaderViewModel : DashboardHeaderViewModel
    {
        private ControllerProxy _controller;
        private AxisProxy _axis;
        private string _axisLabel;
        private CommunicationStatus _communicationStatus;
        private Cia402Status _cia402Status;

        public TerminologyMode TerminologyMode { get; private set; }

        public string AxisLabel
        {
            get { return _axisLabel; }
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

        public Cia402Status Cia402Status
        {
            get { return _cia402Status; }
            set
            {
                _cia402Status = value;
                OnPropertyChanged("Cia402Status");
            }
        }

        /// <summary>
        /// Takes the tool's controller and axis and their present state.
        /// </summary>
        public void Init(ControllerProxy controller, AxisProxy axis, TerminologyMode terminologyMode)
        {
            // Visibility is read first because Hide must detach from the old controller and axis
            // before the fields are replaced; otherwise the old handlers would stay attached.
            bool shown = IsVisible;
            if (shown)
            {
                Hide();
            }

            _controller = controller;
            _axis = axis;
            TerminologyMode = terminologyMode;
            Label = controller?.Name;
            AxisLabel = axis?.Label;
            // A null controller sets Label to null but leaves the previous CommunicationStatus in
            // place; a null axis likewise keeps the previous Cia402Status.
            if (controller != null)
            {
                CommunicationStatus = controller.CommunicationStatus;
            }
            if (axis != null)
            {
                Cia402Status = axis.Cia402Status;
            }

            if (shown)
            {
                Show();
            }
        }

        public override bool Show()
        {
            if (_controller != null)
            {
                // Each Show adds one subscription and each Hide removes one, so a second Show
                // without a Hide in between attaches the handler twice.
                _controller.CommunicationStateChanged += OnCommunicationStateChanged;
            }
            if (_axis != null)
            {
                _axis.Cia402StateChanged += OnCia402StateChanged;
            }
            return base.Show();
        }

        public override bool Hide()
        {
            if (_controller != null)
            {
                _controller.CommunicationStateChanged -= OnCommunicationStateChanged;
            }
            if (_axis != null)
            {
                _axis.Cia402StateChanged -= OnCia402StateChanged;
            }
            return base.Hide();
        }

        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs e)
        {
            // The status comes straight from the event, and the setter notifies the view.
            CommunicationStatus = e.NewStatus;
        }

        private void OnCia402StateChanged(object sender, Cia402StatusChangedEventArgs e)
        {
            Cia402Status = e.NewStatus;
        }
    }
}
