/*
 * Decides whether a low-level error means the installation drive, or a location on it, cannot be
 * used, and reports it as a DriveNotAvailableHighLevelError. IsSearchedHighLevelError looks at two
 * independent sources. One is a set of Windows Installer result codes, where OpenFailed also needs
 * the base class's drive availability check. The other is the event arguments, where a
 * DaltelixErrorEventArgs carrying InstallationTargetDriveNotAvailable also matches. Matching
 * produces the cancel flag that is passed into the error, and the result is always set to Abort
 * before the hidden flag and the result are built.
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
    public class DriveNotAvailableHighLevelDetector : HighLevelDetector
    {
        #region private methods

        private DriveNotAvailableHighLevelError CreateHighLevelError(bool hidden, bool cancel)
        {
            // The cancel flag goes to the error's constructor, while hidden is set afterwards
            // through the initializer.
            return new DriveNotAvailableHighLevelError(cancel) { Hidden = hidden };
        }

        #endregion private methods


        #region public methods

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            detectResultEventArgs = null;
            bool detected = IsSearchedHighLevelError(out var cancel);
            if(detected)
            {
                detectResultEventArgs = CreateDetectResultEventArgs(previousErrorMessages, cancel);
            }

            return detected;
        }

        private bool IsSearchedHighLevelError(out bool cancel)
        {
            bool res = false;
            // Defaults to true, so a match on a Windows Installer code reports cancel as true;
            // only the DaltelixError match below clears it.
            cancel = true;

            if(!ReferenceEquals(LowLevelError as WindowsInstallerResultLowLevelError, null))
            {
                switch((WindowsInstallerErrorCodes)((WindowsInstallerResultLowLevelError)LowLevelError).ErrorCode)
                {
                    case WindowsInstallerErrorCodes.DriveLocked:
                    case WindowsInstallerErrorCodes.UnableToUpdatePrivateProfileFile:
                    case WindowsInstallerErrorCodes.RegisterFontFailed:
                    case WindowsInstallerErrorCodes.InstallTemp:
                    case WindowsInstallerErrorCodes.InstallSys:
                    case WindowsInstallerErrorCodes.CurrentDirectory:
                    {
                        res = true;
                        break;
                    }

                    case WindowsInstallerErrorCodes.OpenFailed:
                    {
                        bool isDriveAvailable;

                        // OpenFailed counts only when GetDriveAvailability succeeds and reports
                        // the drive as unavailable; if the availability query itself fails, the
                        // code is not treated as a drive problem.
                        if (GetDriveAvailability(out isDriveAvailable) && !isDriveAvailable)
                        {
                            res = true;
                        }

                        break;
                    }
                }
            }
        
            // This is not an else branch: it runs even after a code match, and a match here sets
            // cancel to false, so an error that matches both ways ends up with cancel false.
            if(!ReferenceEquals(LowLevelError.EventArgs as DaltelixErrorEventArgs, null))
            {
                if ((((DaltelixErrorEventArgs)LowLevelError.EventArgs).DaltelixError ==
                     DaltelixErrors.InstallationTargetDriveNotAvailable))
                {
                    cancel = false;
                    res = true;
                }
            }
            return res;
        }



        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages, bool cancel)
        {
            // Abort is applied whichever source matched, before the hidden flag is computed.
            SetResultEventArgResult(LowLevelError, Result.Abort);
            bool hidden = IsHiddenError(previousErrorMessages);
            DriveNotAvailableHighLevelError highLevelError = CreateHighLevelError(hidden, cancel);

            return CreateResult(highLevelError);
        }

        #endregion public methods

    }
}
