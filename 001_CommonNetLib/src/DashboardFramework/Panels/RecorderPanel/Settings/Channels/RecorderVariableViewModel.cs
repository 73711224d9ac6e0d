/*
 * Holds one entry of a channel's variable list: a display label, a selection flag and the optional
 * variable proxy behind it, whose index and subindex are read on demand.
 */
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Channels;
using CommonNetLib.MvvmFramework.Models;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels
{
    public class RecorderVariableViewModel : ModelBase
    {
        #region Private variables

        private bool _isSelected;
        private string _label;

        #endregion

        #region Properties

        public DataRecorderChannelVariableProxy Variable { get; set; }

        /// <summary>
        /// Raises PropertyChanged on every write, even when the value is unchanged.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged();
            }
        }

        public string Label
        {
            get { return _label; }
            set
            {
                _label = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Comes from the proxy, so it can differ from Label, and it is null for the none
        /// placeholder, which has no proxy.
        /// </summary>
        public string Name
        {
            get { return Variable?.Label; }
        }

        public ushort Index
        {
            get
            {
                // GetVariable fills both index and subindex; this getter keeps the index, and both
                // stay 0 without a proxy.
                ushort result = 0;
                byte subIndex = 0;
                Variable?.GetVariable(ref result, ref subIndex);
                return result;
            }
        }

        public byte SubIndex
        {
            get
            {
                // Same call as Index; here only the subindex is kept.
                ushort index = 0;
                byte result = 0;
                Variable?.GetVariable(ref index, ref result);
                return result;
            }
        }

        #endregion
    }
}
