/*
 * Tells the dialog service which window class to open for each dialog view model of the product
 * setup. The dictionary pairs each of five view model types with one window type, and the lookup
 * is an exact type match.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.MvvmFramework.Services.ViewModelMapping;

namespace ProductBootstrapperUI.Views.Dialogs
{
    /// <summary>
    /// The window the dialog service opens for each dialog view model of the product setup.
    /// </summary>
    public class ProductInstallerDialogViewModelMappings : IWindowViewModelMappings
    {
        private readonly Dictionary<Type, Type> _mappings = new Dictionary<Type, Type>
        {
            { typeof(MsiPackageRemoveDialogViewModel), typeof(MsiPackageRemoveDialogView) },
            { typeof(UninstallConfirmationDialogViewModel), typeof(UninstallConfirmationDialogView) },
            { typeof(UninstallListConfirmationDialogViewModel), typeof(UninstallListConfirmationDialogView) },
            { typeof(UpdateConfirmationDialogViewModel), typeof(UpdateConfirmationDialogView) },
            { typeof(UpdateDialogViewModel), typeof(UpdateDialogView) }
        };

        public Type GetWindowTypeFromViewModelType(Type viewModelType)
        {
            // A type not in the dictionary, such as a subclass of a listed view model, throws
            // KeyNotFoundException.
            return _mappings[viewModelType];
        }
    }
}
