/*
 * Declares the per-product installer contract: identity and descriptive fields, the catalog item
 * ids it covers, marking components to install or uninstall, planning with InstallActions, and
 * executing install or uninstall with a bool result. Its events ask a listener to handle an
 * uninstall request, show the modify dialog or answer the uninstall question.
 */
using System;
using System.Collections.Generic;
using InstallerBL.Application.Common.Definitions;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Events;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Interfaces.Bootstrapper
{
    public interface IProductInstaller
    {
        UseCaseProduct UseCaseProduct { get; }

        event EventHandler<UseCaseProduct> UninstallProductRequest;

        event EventHandler RequestModifyDialog;

        event EventHandler<UninstallQuestionEventArgs> RequestUninstallQuestion;

        string ProductUniqueId { get; }

        bool IsProductInstalled { get; set; }

        string ProductName { get; set; }

        string ProductVersion { get; set; }

        string ProductDescription { get; set; }

        List<string> CatalogItemUniqueIds { get; set; }

        void ClearProductSetupUsedFlag();

        void SetActiveProduct();

        /// <summary>
        /// Takes the WiX LaunchAction, while Plan takes the InstallActions type instead.
        /// </summary>
        void MarkAllComponentsAsToInstall(LaunchAction launchAction);

        void MarkAllComponentsAsUninstalled();

        void Plan(InstallActions installAction);

        bool ExecuteInstall();

        bool ExecuteUninstall();

        void MarkAllComponentsAsToUninstall();

        void ShowModifyDialog();

        bool Uninstall(bool showQuestion);

        void Update(bool forceUpdate);

        bool CreateUninstallRequestFile();
    }
}
