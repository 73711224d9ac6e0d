/*
 * Adds one command, ResetAllFunctionalities, to the parameter edit view model. The command passes
 * its RoutedEventArgs to whatever ResetAllFunctionalitiesAction a caller has assigned. If no
 * action is assigned, running the command does nothing.
 */
using System;
using System.Windows;
using System.Windows.Input;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.Panels.Controls
{
    public class ParameterEditWithoutContextMenuViewModel : ParameterEditViewModel
    {
        #region Members

        private ICommand _resetAllFunctionalities;

        #endregion

        #region Constructor

        public ParameterEditWithoutContextMenuViewModel()
        {
        }

        #endregion

        #region Properties

        #region PublicProperties

        public Action<RoutedEventArgs> ResetAllFunctionalitiesAction { get; set; }

        #region Commands

        public ICommand ResetAllFunctionalities
        {
            // Created once, on first read. Its predicate always returns true, so the command can
            // always run, and all it does is call OnResetAllFunctionalities.
            get { return _resetAllFunctionalities ?? (_resetAllFunctionalities = new DelegateCommand<RoutedEventArgs>(OnResetAllFunctionalities, e => true)); }
        }

        #endregion

        #endregion

        #endregion

        #region Methods

        private void OnResetAllFunctionalities(RoutedEventArgs e)
        {
            if (ResetAllFunctionalitiesAction != null)
            {
                ResetAllFunctionalitiesAction(e);
            }
        }

        #endregion
    }
}
