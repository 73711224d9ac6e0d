/*
 * Keeps a title in step with the UI culture. On construction it subscribes to the culture-changed
 * event. Each change looks up the label for the new thread UI culture through FindLabel and stores
 * it in MsiTitle.
 */
using System.Reflection;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Culture;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Conditions;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Metadata.Catalogs.Common
{
    /// <summary>
    /// Summary description for DescriptionNode.
    /// </summary>
    /// <seealso cref="InstallerBL.Application.Metadata.Catalogs.BaseClasses.BaseViewModel" />
    public class DescriptionNode : Labels
    {
        public DescriptionNode(
            IErrorManagerEvents errorManagerEvents,
            BaseViewModel parent,
            IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
            WixLogger.Debug($"{GetType().Name}::{MethodBase.GetCurrentMethod().Name}", $"Instantiates: {this}");
            RegisterEvents();
        }

        /// <summary>
        /// MsiTitle is read as curent ui thread culture.
        /// </summary>
        public string MsiTitle { get; set; }

        private void RegisterEvents()
        {
            CurrentUiCulture.ThreadCultureChanged += delegate (object _, System.Globalization.CultureInfo __)
            {
                string msiTitle = FindLabel(CurrentUiCulture.CurrentThreadUiCulture);
                // An empty or missing label for the new culture leaves the previous title in place
                // rather than blanking it. Nothing here sets MsiTitle at construction, so it stays
                // null until a culture change finds a label or a caller assigns it.
                if (!string.IsNullOrEmpty(msiTitle))
                {
                    MsiTitle = msiTitle;
                }
            };
        }

    }
}
