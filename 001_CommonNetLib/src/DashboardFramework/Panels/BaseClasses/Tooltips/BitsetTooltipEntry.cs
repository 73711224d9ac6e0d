/*
 * One labelled bit of a bitset tooltip, holding its bit position, its on or off state and its
 * text, each raising change notification when set.
 */
using CommonNetLib.MvvmFramework.ViewModels;

namespace CommonNetLib.DashboardFramework.Panels.BaseClasses.Tooltips
{
    public class BitsetTooltipEntry : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// -1 marks an entry not yet placed; BitsetTooltipViewModel.Add assigns the real position
        /// through the internal setter.
        /// </summary>
        private int _index = -1;
        private bool _state;
        private string _label;

        #endregion

        #region Public Properties

        public int Index
        {
            get { return _index; }
            internal set
            {
                _index = value;
                OnPropertyChanged("Index");
            }
        }

        public bool State
        {
            get { return _state; }
            set
            {
                _state = value;
                OnPropertyChanged("State");
            }
        }

        public string Label
        {
            get { return _label; }
            set
            {
                _label = value;
                OnPropertyChanged("Label");
            }
        }

        #endregion
    }
}
