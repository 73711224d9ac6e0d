using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CommonNetLib.MvvmFramework.ViewModels
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        private uint _helpId;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The help ID of the view bound to this view model (layout as in HelpRequestHandler).
        /// </summary>
        public uint HelpId
        {
            get { return _helpId; }
            set
            {
                _helpId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Object help: 0x10 in the top byte, index in bits 8 to 23, subIndex in the low byte.
        /// An index of 0 sets nothing.
        /// </summary>
        public void SetObjectHelpId(ushort index, byte subIndex)
        {
            if (index > 0)
            {
                HelpId = 0x10000000u + ((uint)index << 8) + subIndex;
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool IsPropertyNameValid(string propertyName)
        {
            return TypeDescriptor.GetProperties(this)[propertyName] != null;
        }
    }
}
