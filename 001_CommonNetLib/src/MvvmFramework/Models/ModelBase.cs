using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CommonNetLib.MvvmFramework.Models
{
    public abstract class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The text a filter matches against; empty when the model offers none.
        /// </summary>
        public virtual string GetFilterText()
        {
            return string.Empty;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
