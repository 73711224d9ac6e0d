/*
 * Groups a dashboard's three sections (header, content and footer view models) into one bindable
 * object, together with a flag for whether the header is shown. Each setter stores the new value
 * and then raises a change notification under the property's name, so listeners learn when a whole
 * section is swapped. The constructor only passes a fixed name string to the base class, and the
 * sections stay null until a caller assigns them.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.Dashboards.BaseClasses.Content;
using CommonNetLib.DashboardFramework.Dashboards.BaseClasses.Footer;
using CommonNetLib.DashboardFramework.Dashboards.BaseClasses.Header;

namespace CommonNetLib.DashboardFramework.Dashboards.GenericDashboard
{
    public class GenericDashboardViewModel : UiElementViewModel
    {
        #region Private Fields
        private DashboardHeaderViewModel _headerViewModel;
        private DashboardContentViewModel _contentViewModel;
        private DashboardFooterViewModel _footerViewModel;

        /// <summary>
        /// The header starts out visible; a caller has to set IsHeaderVisible to false to hide it.
        /// </summary>
        private bool _isHeaderVisible = true;
        #endregion

        #region Properties

        public DashboardHeaderViewModel HeaderViewModel
        {
            get
            {
                return _headerViewModel;
            }
            set
            {
                _headerViewModel = value;
                // The notification fires on every assignment, even when the same instance is
                // assigned again, because the setter does not compare old and new values.
                OnPropertyChanged("HeaderViewModel");
            }
        }

        public DashboardContentViewModel ContentViewModel
        {
            get
            {
                return _contentViewModel;
            }
            set
            {
                _contentViewModel = value;
                OnPropertyChanged("ContentViewModel");
            }
        }

        public DashboardFooterViewModel FooterViewModel
        {
            get
            {
                return _footerViewModel;
            }
            set
            {
                _footerViewModel = value;
                OnPropertyChanged("FooterViewModel");
            }
        }

        public bool IsHeaderVisible
        {
            get
            {
                return _isHeaderVisible;
            }
            set
            {
                _isHeaderVisible = value;
                OnPropertyChanged("IsHeaderVisible");
            }
        }
        #endregion

        #region Constructor
        public GenericDashboardViewModel() : base("GenericDashboardViewModel")
        {

        }
        #endregion
        
    }
}
