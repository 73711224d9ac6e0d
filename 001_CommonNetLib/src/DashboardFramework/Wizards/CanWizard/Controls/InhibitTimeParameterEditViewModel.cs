/*
 * Parameter editor for inhibit times. When it loses focus while holding an invalid value,
 * SetPreviousValue restores the prior value before the base focus handling runs. Valid is a plain
 * stored flag that raises no notification and is not consulted here.
 */
using CommonNetLib.Controls.Parameters;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Controls
{
    public class InhibitTimeParameterEditViewModel : ParameterEditViewModel
    {
        #region  ===== Implicit Local Data

        private bool _valid = true;
        #endregion

        #region  ===== interface

        public bool Valid
        {
            get
            {
                return _valid;
            }

            set
            {
                _valid = value;
            }
        }

        /// <summary>
        /// Checks for valid changes. 
        /// Sets old value on invalid changes
        /// </summary>
        protected override void OnLostFocus()
        {
            if (IsValid == false)
            {
                SetPreviousValue();
            }
            base.OnLostFocus();
        }
        
        #endregion

    }
}
