/*
 * Picks out errors that are only written to the log and not shown as failures. It checks three
 * fixed sets: DALTELIX errors, Windows Installer error codes, and MSI exit codes. The MSI set
 * includes success and user-exit codes. A match is logged at Info level through WixLogger with a
 * class and method header, and is reported as handled with a NoHighLevelError, so the result
 * carries no user-facing error. Unlike the other detectors, it neither marks the result as Error
 * nor checks the hidden flag. Each lookup list is built on first use and cached in its field for
 * later calls.
 */
using System.Collections.Generic;
using System.Reflection;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    public class InstallerLogDetector : HighLevelDetector
    {
        /// <summary>
        /// These three fields stay null until their matching property is first read; after that the
        /// same list is reused.
        /// </summary>
        private List<DaltelixErrors> _daltelixErrorsToLog;
        private List<MsiExitCodes> _msiExitCodesToOnlyLog;
        private List<WindowsInstallerErrorCodes> _windowsInstallerErrorCodes;



        /// <summary>
        /// The ?? assignment builds the list only when the field is still null and then stores it,
        /// so later reads skip construction.
        /// </summary>
        private List<DaltelixErrors> DaltelixErrorsToOnlyLog => _daltelixErrorsToLog ?? (_daltelixErrorsToLog = CreateListOfDaltelixErrorsToLog());

        private List<MsiExitCodes> MsiExitCodesToOnlyLog =>
            _msiExitCodesToOnlyLog ?? (_msiExitCodesToOnlyLog = CreateListOfMsiExitCodesToLog());

        private List<WindowsInstallerErrorCodes> WindowsInstallerErrorCodesToOnlyLog =>
            _windowsInstallerErrorCodes ?? (_windowsInstallerErrorCodes = CreateListOWindowsInstallerErrorCodesToOnlyLog());



        private List<DaltelixErrors> CreateListOfDaltelixErrorsToLog()
        {
            return new List<DaltelixErrors>
            {
                DaltelixErrors.LogIndexNotFound,
                DaltelixErrors.LogFileIndexNotFound,
                DaltelixErrors.ProductSetupProductIdIsNullOrEmpty,
                DaltelixErrors.ProductSetupProductIdNotFound,
                DaltelixErrors.ActiveReleaseNotesIsNull
            };
        }

        /// <summary>
        /// Membership in this list is compared against the code unpacked by FindMsiErrorCode, as an
        /// unsigned value.
        /// </summary>
        private List<MsiExitCodes> CreateListOfMsiExitCodesToLog()
        {
            return new List<MsiExitCodes>
            {
                MsiExitCodes.ERROR_SUCCESS,
                MsiExitCodes.ERROR_INSTALL_USEREXIT,
                MsiExitCodes.ERROR_SUCCESS_REBOOT_INITIATED
            };
        }

        private List<WindowsInstallerErrorCodes> CreateListOWindowsInstallerErrorCodesToOnlyLog()
        {
            return new List<WindowsInstallerErrorCodes>
            {
                WindowsInstallerErrorCodes.ERROR_INSTALL_SERVICE_FAILURE,
                WindowsInstallerErrorCodes.ERROR_INSTALL_SERVICE_SAFEBOOT,
                WindowsInstallerErrorCodes.ERROR_INSTALL_USEREXIT,
                WindowsInstallerErrorCodes.ERROR_SHORTCUT_SAME_NAME_COMPONENT,
                WindowsInstallerErrorCodes.ERROR_INSTALL_REBOOT_REQUIRED,
                WindowsInstallerErrorCodes.ERROR_INSTALL_NOTUSED,
                WindowsInstallerErrorCodes.ERROR_INSTALL_ALREADY_RUNNING,
                WindowsInstallerErrorCodes.ERROR_INSTALLFEATURE_CHANGE_PATH_MEDIA_DIFFERENT_DISK,
                WindowsInstallerErrorCodes.ERROR_INSTALL_WRONG_OPERATING_SYSTEM,
                WindowsInstallerErrorCodes.ERROR_REMOVE_PRODUCT_VERSION_FOUND,
                WindowsInstallerErrorCodes.ERROR_INSTALL_TRANSFORM_NOT_PERFORMED_ADMIN_IMAGE,
                WindowsInstallerErrorCodes.ERROR_FAIL_SET_DISPLAY_VERSION,
                WindowsInstallerErrorCodes.ERROR_OPEN_PRODUCT_VERSION_NOT_AVAILABLE,
                WindowsInstallerErrorCodes.ERROR_SUCCESS_REBOOT_REQUIRED_31,
                WindowsInstallerErrorCodes.ERROR_SUCCESS_REBOOT_REQUIRED_7,
                WindowsInstallerErrorCodes.ERROR_INSTALL_MIN_WINDOWS_VER_MSG,
                WindowsInstallerErrorCodes.ERROR_WRONG_COMPANION_PRODUCT
            };
        }



        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            bool isHandled = false;
            // Every match here reports this same NoHighLevelError, so handlers get a result that
            // carries no error to display.
            HighLevelError highLevelError = new NoHighLevelError();
            detectResultEventArgs = null;

            // LowLevelError is dereferenced here before the null check further down, so it must be
            // set when DetectError runs.
            if (LowLevelError.EventArgs is DaltelixErrorEventArgs daltelixErrorEventArgs)
            {
                if (IsDaltelixErrorOnlyToLog(daltelixErrorEventArgs))
                {
                    // GetCurrentMethod here returns DetectError, so its name becomes the method
                    // part of the log header; ?. guards a null result.
                    LogDaltelixError(MethodBase.GetCurrentMethod()?.Name, daltelixErrorEventArgs);
                    isHandled = true;
                }
            }

            // Runs only when the DALTELIX check did not already handle the error; an error is logged at
            // most once.
            if (!isHandled && LowLevelError != null)
            {
                switch (LowLevelError)
                {
                    case WindowsInstallerResultLowLevelError windowsInstallerError:
                        if (IsWindowsInstallerErrorCodeToOnlyLog(windowsInstallerError))
                        {
                            LogWindowsInstallerErrorCode(System.Reflection.MethodBase.GetCurrentMethod()?.Name, windowsInstallerError);
                            isHandled = true;
                        }
                        break;
                    case MsiResultLowLevelError msiResultLowLevelError:
                        // Both steps must succeed: the code has to be extracted into errorCode,
                        // and then it must be in the MSI list; a failed extraction leaves the
                        // error unhandled.
                        if (FindMsiErrorCode(LowLevelError, out uint errorCode) && IsMsiExitCodeToOnlyLog(errorCode))
                        {
                            LogMsiExitCode(System.Reflection.MethodBase.GetCurrentMethod()?.Name, msiResultLowLevelError);
                            isHandled = true;
                        }
                        break;
                }
            }

            if (isHandled)
            {
                // CreateResult pairs the NoHighLevelError with a new LowLevelError built from the
                // current event args.
                detectResultEventArgs = CreateResult(highLevelError);
            }
            
            return isHandled;
        }

        private bool IsDaltelixErrorOnlyToLog(DaltelixErrorEventArgs errorEventArgs)
        {
            bool isDaltelixErrorToOnlyLog = false;

            // Linear scan that stops at the first equal entry; with five entries, the cost is
            // negligible.
            foreach (var daltelixError in DaltelixErrorsToOnlyLog)
            {
                if (daltelixError == errorEventArgs.DaltelixError)
                {
                    isDaltelixErrorToOnlyLog = true;
                    break;
                }
            }

            return isDaltelixErrorToOnlyLog;
        }

        private bool IsMsiExitCodeToOnlyLog(uint errorCode)
        {
            bool isMsiExitCodeToOnlyLog = false;

            // No break, so the whole list is always scanned; the result is the same either way
            // because the flag is only ever set to true.
            foreach (var msiExitCode in MsiExitCodesToOnlyLog)
            {
                // Casts the enum value to uint so it matches the unsigned code that
                // FindMsiErrorCode returns.
                if ((uint)msiExitCode == errorCode)
                {
                    isMsiExitCodeToOnlyLog = true;
                }
            }

            return isMsiExitCodeToOnlyLog;
        }

        private bool IsWindowsInstallerErrorCodeToOnlyLog(WindowsInstallerResultLowLevelError windowsInstallerResultLowLevelError)
        {
            bool isWindowsInstallerErrorCodeToOnlyLog = false;

            foreach (var windowsInstallerErrorCode in WindowsInstallerErrorCodesToOnlyLog)
            {
                // Compares as int because the Windows Installer result's ErrorCode is compared
                // with int values here.
                if ((int)windowsInstallerErrorCode == windowsInstallerResultLowLevelError.ErrorCode)
                {
                    isWindowsInstallerErrorCodeToOnlyLog = true;
                }
            }

            return isWindowsInstallerErrorCodeToOnlyLog;
        }

        private void LogDaltelixError(string methodName, DaltelixErrorEventArgs daltelixErrorEventArgs)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), daltelixErrorEventArgs.ToString());
        }

        private void LogMsiExitCode(string methodName, MsiResultLowLevelError msiResultLowLevelError)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), msiResultLowLevelError.ToString());
        }

        private void LogWindowsInstallerErrorCode(string methodName, WindowsInstallerResultLowLevelError windowsInstallerResultLowLevelError)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), windowsInstallerResultLowLevelError.ToString());
        }

        private static string GetClassMethodInfo(string methodName)
        {
            // GetCurrentMethod here is this static helper, so DeclaringType is always
            // InstallerLogDetector. For example, a call from DetectError produces a header naming
            // InstallerLogDetector and DetectError.
            return ReflectHelper.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.DeclaringType, methodName);
        }
    }
}
