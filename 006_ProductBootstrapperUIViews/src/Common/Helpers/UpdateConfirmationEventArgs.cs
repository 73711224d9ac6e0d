/*
 * Event data carrying an UpdateConfirmationEnum value, set at construction, and a ProductRelease
 * that the code using it may assign later.
 */
using System;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;

namespace ProductBootstrapperUI.Views.Common.Helpers
{
    public class UpdateConfirmationEventArgs : EventArgs
    {
        public UpdateConfirmationEventArgs(UpdateConfirmationEnum updateConfirmation)
        {
            UpdateConfirmation = updateConfirmation;
        }

        /// <summary>
        /// Not set by the constructor, so it is null until assigned.
        /// </summary>
        public ProductRelease SelectedRelease { get; set; }
        public UpdateConfirmationEnum UpdateConfirmation { get; set; }
    }

    public enum UpdateConfirmationEnum
    {
        InitialStart,
        Continue
    }
}
