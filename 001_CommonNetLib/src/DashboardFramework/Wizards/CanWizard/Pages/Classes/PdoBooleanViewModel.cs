/*
 * Checkbox view model bound to one Pdo whose checked state is the inverse of Pdo.IsValid: checking
 * sets IsValid false and unchecking sets it true. Until InitModel supplies a Pdo, IsChecked reads
 * false and sets are ignored, though PropertyChanged is still raised. The new modifier hides the
 * stored IsChecked of the base.
 */
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Pdo;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.BaseClasses;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Classes
{
    public class PdoBooleanViewModel : BooleanViewModel
    {
        #region  ===== Implicit Local Data

        private Pdo _pdo;

        #endregion

        #region  ===== Interface

        public new bool IsChecked
        {
            get
            {
                bool retVal = false;

                if(_pdo != null)
                {
                    retVal = !_pdo.IsValid;
                }

                return retVal;
            }

            set
            {
                if (_pdo != null)
                {
                    _pdo.IsValid = !value;
                }

                OnPropertyChanged("IsChecked");
            }
        }

        public void InitModel(Pdo pdo)
        {
            _pdo = pdo;
        }
        #endregion
    }
}
