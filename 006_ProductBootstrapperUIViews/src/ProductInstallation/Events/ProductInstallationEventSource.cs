/*
 * Relays installation notices to subscribers through two events. InstallationEvent carries
 * ProductInstallationEventArgs with a reset flag or an error message. InstallationSelectionEvent
 * fires only when a forwarded property change names IsActive. Each raiser does nothing when no
 * handler is attached.
 */
using System;
using System.ComponentModel;

namespace ProductBootstrapperUI.Views.ProductInstallation.Events
{
    public class ProductInstallationEventSource
    {
        #region Accessors

        public event EventHandler<ProductInstallationEventArgs> InstallationEvent;
        public event EventHandler<EventArgs> InstallationSelectionEvent;

        #endregion

        #region Methodes

        public void OnPropertyChanged(object source, PropertyChangedEventArgs args)
        {
            // Matches the property name exactly; any other change, including a null or empty name,
            // is dropped.
            if (args.PropertyName == "IsActive")
            {
                OnIsActiveChanged(source, args);
            }
        }

        public void OnIsActiveChanged(object source, PropertyChangedEventArgs args)
        {
            InstallationSelectionEvent?.Invoke(source, args);
        }

        public void SendEvent(object source, ProductInstallationEventArgs e)
        {
            InstallationEvent?.Invoke(source, e);
        }

        /// <summary>
        /// Builds args with only Reset set, so ErrorMessage stays null and BlockInstallation stays
        /// false.
        /// </summary>
        public void SendResetEvent(object source)
        {
            var e = new ProductInstallationEventArgs
                { Reset = true };

            InstallationEvent?.Invoke(source, e);
        }

        #endregion
    }
}
