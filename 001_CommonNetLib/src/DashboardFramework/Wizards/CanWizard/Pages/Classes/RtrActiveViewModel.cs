/*
 * Checkbox view model bound to one TxPdo whose checked state is the inverse of its RtrActive flag,
 * so a checked box means RtrActive is false. Until InitModel supplies a TxPdo, reads return false
 * and writes are ignored, though PropertyChanged is still raised. The new modifier hides the
 * stored IsChecked of the base.
 */
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Pdo;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.BaseClasses;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Classes
{
    public class RtrActiveViewModel : BooleanViewModel
    {
        #region  ===== Implicit Local Data

        private TxPdo _pdo;

        #endregion

        #region  ===== Interface

        public new bool IsChecked
        {
            get
            {
                bool retVal = false;

                if(_pdo != null)
                {
                    retVal = !_pdo.RtrActive;
                }

                return retVal;
            }

            set
            {
                if (_pdo != null)
                {
                    _pdo.RtrActive = !value;
                }

                OnPropertyChanged("IsChecked");
            }
        }

        public void InitModel(TxPdo pdo)
        {
            _pdo = pdo;
        }
        #endregion
    }
}
