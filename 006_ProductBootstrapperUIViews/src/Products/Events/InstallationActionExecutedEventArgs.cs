/*
 * Event data carrying the install action that ran; the constructor sets it and it stays writable.
 */
using System;
using InstallerBL.Application.Common.Definitions;

namespace ProductBootstrapperUI.Views.Products.Events
{
    public class InstallationActionExecutedEventArgs : EventArgs
    {
        public InstallationActionExecutedEventArgs(InstallActions installAction)
        {
            InstallAction = installAction;
        }

        public InstallActions InstallAction { get; set; }
    }
}
