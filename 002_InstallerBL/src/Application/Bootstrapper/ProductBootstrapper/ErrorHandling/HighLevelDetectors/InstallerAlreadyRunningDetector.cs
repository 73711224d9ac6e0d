/*
 * Detects errors meaning that another installation is already in progress, and reports them as an
 * InstallerAlreadyRunningHighLevelError. A Windows Installer result matches on FatalError or on
 * UnableToInstallBecauseInstallerAlreadyRunning. Otherwise, an MSI result matches when the base
 * class's FindMsiErrorCode extracts AnotherInstallationOrUninstallationProcessInUse. Separately
 * from both, a DaltelixErrorEventArgs carrying AlreadyRunning also matches. On any match, the
 * low-level result is set to Abort, the hidden flag is worked out from the earlier messages, and
 * CreateResult wraps the error.
 */
using System;
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerInterfacesNetLib.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    public class InstallerAlreadyRunningDetector : HighLevelDetector
    {
        #region private methods

        private InstallerAlreadyRunningHighLevelError CreateHighLevelError(bool hidden)
        {
            return new InstallerAlreadyRunningHighLevelError { Hidden = hidden };
        }

        #endregion private methods


        #region public methods

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            // Stays null unless matching succeeds, so a caller must check the return value first.
            detectResultEventArgs = null;
            bool detected = IsSearchedHighLevelError();
            if (detected)
            {
                detectResultEventArgs = CreateDetectResultEventArgs(previousErrorMessages);
            }

            return detected;
        }

        private bool IsSearchedHighLevelError()
        {
            bool res = false;

            if (!ReferenceEquals(LowLevelError as WindowsInstallerResultLowLevelError, null))
            {
                // FatalError is accepted here as well as the explicit already-running code, so any
                // fatal Windows Installer result is reported as an installer already running.
                if (((WindowsInstallerResultLowLevelError)LowLevelError).ErrorCode ==
                    (int)WindowsInstallerErrorCodes.FatalError ||
                    ((WindowsInstallerResultLowLevelError)LowLevelError).ErrorCode == (int)WindowsInstallerErrorCodes.UnableToInstallBecauseInstallerAlreadyRunning)
                {
                    res = true;
                }
            }
            else
            {
                if(!ReferenceEquals(LowLevelError as MsiResultLowLevelError, null))
                {
                    // The extracted code is compared as uint; if FindMsiErrorCode fails, this
                    // branch does not match.
                    if (FindMsiErrorCode(LowLevelError, out var msiErrorCode))
                    {
                        if (msiErrorCode == (uint) MsiErrorCodes.AnotherInstallationOrUninstallationProcessInUse)
                        {
                            res = true;

                        }
                    }
                }
                
            }
        
            // Checked after either result branch, so it can add a match but never removes one.
            if(!ReferenceEquals(LowLevelError.EventArgs as DaltelixErrorEventArgs, null))
            {
                if ((((DaltelixErrorEventArgs) LowLevelError.EventArgs).DaltelixError ==
                     DaltelixErrors.AlreadyRunning))
                {
                    res = true;
                }
            }
            return res;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages)
        {
            SetResultEventArgResult(LowLevelError, Result.Abort);
            // Hidden is decided by the base from the earlier messages after Abort has been set.
            bool hidden = IsHiddenError(previousErrorMessages);
            InstallerAlreadyRunningHighLevelError  highLevelError = CreateHighLevelError(hidden);

            return CreateResult(highLevelError);
        }
        #endregion public methods

    }
}
