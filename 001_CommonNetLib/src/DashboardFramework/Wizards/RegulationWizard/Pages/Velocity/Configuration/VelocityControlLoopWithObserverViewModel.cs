/*
 * Extends the velocity control loop view model with an observer design child view model. The child
 * is created lazily with this loop's system and controller types. On a Minimized initialization it
 * receives the tuning manager and is initialized before the base. It is shown and hidden together
 * with this loop, and a command expands the observer design view.
 */
using System.Windows.Input;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration
{
    public class VelocityControlLoopWithObserverViewModel : VelocityControlLoopActiveViewModel
    {
        #region Member

        private ObserverDesignViewModel _observerDesignViewModel;
        private ICommand _observerDesignViewExpandedCommand;
        private bool _observerDesignViewExpanded;
        #endregion


        #region Properties

        /// <summary>
        /// SystemType and ControllerType are read from this loop when the child is created; later
        /// changes to them are not copied.
        /// </summary>
        private ObserverDesignViewModel CreateObserverDesignViewModel()
        {
            var returnValue = new ObserverDesignViewModel
            {
                SystemType = SystemType,
                ControllerType = ControllerType,
            };
            returnValue.InitParent( this );
            return returnValue;
        }

#pragma warning disable IDE0027 
        public ObserverDesignViewModel ObserverDesignViewModel
        {
            get
            {
                // Created on first read, so the null checks in Initialize, Show and Hide always
                // find an instance.
                return _observerDesignViewModel ?? ( _observerDesignViewModel = CreateObserverDesignViewModel() );
            }
        }
#pragma warning restore IDE0027 

        public bool ObserverDesignViewExpanded
        {
            get
            {
                return _observerDesignViewExpanded;
            }
            set
            {
                _observerDesignViewExpanded = value;
                OnPropertyChanged( nameof( ObserverDesignViewExpanded ) );
            }
        }

        public ICommand ObserverDesignViewExpandedCommand
        {
            #region inline implementation for EventHandlers

            get
            {
                // The command is created once and cached; its can-execute delegate always returns
                // true.
                return _observerDesignViewExpandedCommand ?? ( _observerDesignViewExpandedCommand = new DelegateCommand(
                                                                   ( ) => OnObserverDesignViewExpanded( ),
                                                                   () => true ) );
            }

            #endregion
        }

        #endregion 

        #region Methods

        /// <summary>
        /// Only Minimized mode touches the observer child. returnvalue is always true, so the base
        /// result decides.
        /// </summary>
        public override bool Initialize( object source, UiElementInitializeMode mode )
        {
            var returnvalue = true;

            if ( mode == UiElementInitializeMode.Minimized )
            {
                if ( ObserverDesignViewModel != null )
                {
                    // The tuning manager is assigned before Initialize so the observer initializes
                    // against the same manager as this loop.
                    ObserverDesignViewModel.RegulationTuningManager = RegulationTuningManager;
                    ObserverDesignViewModel.Initialize( source, mode );
                }
            }

            return returnvalue && base.Initialize( source, mode );
        }

        public override bool Show()
        {
            if (ObserverDesignViewModel != null)
            {
                ObserverDesignViewModel.Show();
            }

            return base.Show();
        }

        public override bool Hide()
        {
            if (ObserverDesignViewModel != null)
            {
                ObserverDesignViewModel.Hide();
            }

            return base.Hide();
        }

        /// <summary>
        /// Only sets the flag to true; collapsing needs a direct assignment to
        /// ObserverDesignViewExpanded.
        /// </summary>
        private void OnObserverDesignViewExpanded( )
        {
            ObserverDesignViewExpanded = true;
        }

        #endregion
    }
}
