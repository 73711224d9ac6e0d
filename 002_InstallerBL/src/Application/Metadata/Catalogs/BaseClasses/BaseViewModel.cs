/*
 * Gives catalog elements and view models property change notification, a parent link and an
 * identifier made once per instance.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;

namespace InstallerBL.Application.Metadata.Catalogs.BaseClasses
{
    /// <summary>
    /// Base of the catalog elements and the view models: property change notification, the error
    /// manager events and the parent element.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        private string _displayName;

        /// <summary>
        /// Chains to the two-argument constructor with a null parent.
        /// </summary>
        public BaseViewModel(IErrorManagerEvents errorManagerEvents)
            : this(errorManagerEvents, null)
        {
        }

        public BaseViewModel(IErrorManagerEvents errorManagerEvents, BaseViewModel parent)
        {
            ErrorManagerEvents = errorManagerEvents;
            Parent = parent;
            // A new GUID is generated per instance, so each object gets its own id even when two
            // have equal content.
            AObjectId = Guid.NewGuid().ToString();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IErrorManagerEvents ErrorManagerEvents { get; }

        public BaseViewModel Parent { get; set; }

        public string AObjectId { get; }

        public virtual string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                // Raised on every set, even when the value didn't change; CallerMemberName fills
                // in DisplayName as the property name.
                OnPropertyChanged();
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
