/*
 * Reports that the product cannot be uninstalled when an MsiResultLowLevelError carries MSI code
 * 1614 or a DaltelixErrorEventArgs carries BundleNotInstalled. The two tests are independent and
 * only ever set the flag to true, so either source alone is enough. On a match,
 * CreateDetectResultEventArgs requests Result.Abort, takes Hidden from IsHiddenError and wraps a
 * ProductCanNotBeUninstalledHighLevelError with CreateResult. Otherwise DetectError returns false
 * with a null out argument.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    using System.Collections.Generic;

    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;


    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;

    public class ProductCanNotBeUninstalledDetector : HighLevelDetector
    {
        private ProductCanNotBeUninstalledHighLevelError CreateHighLevelError(bool hidden)
        {
            return new ProductCanNotBeUninstalledHighLevelError()
                {
                    Hidden = hidden
                };
        }

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            // Set before the check so that the false path hands back null.
            detectResultEventArgs = null;
            var detectedHighLevelError = IsSearchedHighLevelError();
            if (detectedHighLevelError)
            {
                detectResultEventArgs = CreateDetectResultEventArgs(previousErrorMessages);
            }
            return detectedHighLevelError;
        }

        private bool IsSearchedHighLevelError()
        {
            const uint productAbsentErrorCode = 1614;
            var detected = false;
            // The MSI check does not return early, so the DALTELIX check below still runs and can also
            // set the flag.
            if (LowLevelError is MsiResultLowLevelError)
            {
                uint msiErrorCode;
                var found = FindMsiErrorCode(LowLevelError, out msiErrorCode);
                // An MSI result whose code FindMsiErrorCode cannot find is not matched here, but
                // it still gets the DALTELIX test below.
                if (found)
                {
                    if (msiErrorCode == productAbsentErrorCode)
                    {
                        detected = true;
                    }
                }
            }
            // Unlike the MSI test, this one does not look at the low-level error type; the as cast
            // alone decides, giving null for other event-argument types.
            var eventArgs = LowLevelError.EventArgs as DaltelixErrorEventArgs;
            if (eventArgs != null && eventArgs.DaltelixError == DaltelixErrors.BundleNotInstalled)
            {
                detected = true;
            }
            return detected;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages)
        {
            SetResultEventArgResult(LowLevelError, Result.Abort);
            var hidden = IsHiddenError(previousErrorMessages);
            var highLevelError = CreateHighLevelError(hidden);
            var detectResultEventArgs = CreateResult(highLevelError);
            return detectResultEventArgs;
        }
    }
}
