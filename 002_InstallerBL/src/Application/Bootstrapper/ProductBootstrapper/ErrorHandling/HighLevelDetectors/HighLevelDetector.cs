/*
 * Shared base for the high-level detectors. Each subclass inspects the inherited LowLevelError and
 * the list of earlier ErrorMessage entries, and uses these helpers to pull error codes and event
 * data out of Burn event args, write a Result back into the event, and decide whether the new
 * high-level error is hidden. The Find helpers return a bool plus an out value, and callers should
 * use the out value only when the bool is true. Hidden status follows from the first earlier
 * message with a real high-level error: if the user answered it with Ok, later errors are hidden.
 */
using System;
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerBL.Application.Common.Helpers;
using InstallerInterfacesNetLib.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    public abstract class HighLevelDetector : EventDetector
    {
        /// <summary>
        /// Returns the Result of the first earlier message whose high-level and low-level errors
        /// match both given types. With no match it returns false and Result.None. The list must
        /// not be null, since foreach would throw.
        /// </summary>
        protected bool FindPreviousSelectedUserOption<ThighLevel, TlowLevel>(
            List<ErrorMessage> previousErrorMessages,
            out Result previousUserSelectedOption)
        {
            bool found = false;
            previousUserSelectedOption = Result.None;
            foreach (ErrorMessage previousErrorMessage in previousErrorMessages)
            {
                if (previousErrorMessage.HighLevelError is ThighLevel && previousErrorMessage.LowLevelError is TlowLevel)
                {
                    previousUserSelectedOption = previousErrorMessage.Result;
                    found = true;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Takes the first earlier message whose high-level error is anything but NoHighLevelError,
        /// so messages that produced no classification are skipped. An empty list gives false and
        /// Result.None.
        /// </summary>
        protected bool FindPreviousSelectedUserOption(List<ErrorMessage> previousErrorMessages,
            out Result previousUserSelectedOption)
        {
            bool found = false;
            previousUserSelectedOption = Result.None;
            foreach (ErrorMessage previousErrorMessage in previousErrorMessages)
            {
                if (!(previousErrorMessage.HighLevelError is NoHighLevelError))
                {
                    previousUserSelectedOption = previousErrorMessage.Result;
                    found = true;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Reads entry 1 of the error event data for the disk-full installer code and reduces that
        /// path to its drive with FileHelper.FindDriveInPath. On no match, drive keeps whatever
        /// FindErrorEventData left in it.
        /// </summary>
        protected bool FindOutOfDiskSpaceInstallationTargetDrive(LowLevelError baseLowLevelError, out string drive)
        {
            bool found = false;
            if (FindErrorEventData(baseLowLevelError, WindowsInstallerErrorCodes.ERROR_INSTALL_DISK_FULL, 1, out drive))
            {
                drive = FileHelper.FindDriveInPath(drive);
                found = true;
            }

            return found;
        }

        /// <summary>
        /// Returns entry 2 of the error event data when the low-level error carries the
        /// function-failed installer code.
        /// </summary>
        protected bool FindError2330Path(LowLevelError baseLowLevelError, out string path)
        {
            return FindErrorEventData(baseLowLevelError, WindowsInstallerErrorCodes.ERROR_FUNCTION_FAILED, 2, out path);
        }

        /// <summary>
        /// Null or empty paths are not too long; otherwise more than 250 characters is. A
        /// 251-character path returns true and a 250-character one false.
        /// </summary>
        protected static bool IsInstallationLocationPathTooLong(string path)
        {
            bool isTooLong = false;
            if (!string.IsNullOrEmpty(path))
            {
                isTooLong = path.Length > 250;
            }

            return isTooLong;
        }

        /// <summary>
        /// Every condition must hold: a WindowsInstallerResultLowLevelError with the given code,
        /// ErrorEventArgs with non-null Data, more than dataIndex entries (index 2 needs at least
        /// three), and a non-empty entry. When the entry exists but is empty, data already holds it
        /// while false is returned, so callers must check the result.
        /// </summary>
        private static bool FindErrorEventData(LowLevelError baseLowLevelError, WindowsInstallerErrorCodes errorCode,
            int dataIndex,
            out string data)
        {
            bool found = false;
            data = string.Empty;
            if (baseLowLevelError is WindowsInstallerResultLowLevelError windowsInstallerResultLowLevelError)
            {
                if (windowsInstallerResultLowLevelError.ErrorCode == (int) errorCode)
                {
                    if (windowsInstallerResultLowLevelError.EventArgs is ErrorEventArgs errorEventArgs)
                    {
                        if (errorEventArgs.Data != null)
                        {
                            if (errorEventArgs.Data.Count > dataIndex)
                            {
                                data = errorEventArgs.Data[dataIndex];
                                if (!string.IsNullOrEmpty(data))
                                {
                                    found = true;
                                }
                            }
                        }
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Tries the event status first and falls back to the code stored in an
        /// MsiResultLowLevelError. The fallback also runs when a status is present but lacks the
        /// expected upper half.
        /// </summary>
        protected bool FindMsiErrorCode(LowLevelError lowLevelError, out uint errorCode)
        {
            bool found = false;
            errorCode = 0;
            EventArgs eventArgs = lowLevelError.EventArgs;
            if (eventArgs != null)
            {
                if (eventArgs is StatusEventArgs statusEventArgs)
                {
                    // The status counts only when its upper 16 bits are 0x8007; the lower 16 bits
                    // are then the code. For example, 0x80070643 yields 0x0643, which is 1603.
                    if (IsFullWindowsInstallerErrorCode((uint) statusEventArgs.Status))
                    {
                        errorCode = (uint) statusEventArgs.Status & 0x0000FFFF;
                        found = true;
                    }
                }
                else if (eventArgs is ResultStatusEventArgs resultStatusEventArgs)
                {
                    if (IsFullWindowsInstallerErrorCode((uint) resultStatusEventArgs.Status))
                    {
                        errorCode = (uint) resultStatusEventArgs.Status & 0x0000FFFF;
                        found = true;
                    }
                }
            }

            if (!found)
            {
                if (lowLevelError is MsiResultLowLevelError msiResultLowLevelError)
                {
                    errorCode = (uint) msiResultLowLevelError.ErrorCode;
                    found = true;
                }
            }

            return found;
        }

        /// <summary>
        /// Returns StatusEventArgs and ResultStatusEventArgs statuses as raw 32 bits with no mask,
        /// so a status of -1 comes back as 4294967295 rather than being filtered.
        /// </summary>
        protected bool FindFullEventUint32ErrorCode(LowLevelError lowLevelError, out uint errorCode)
        {
            bool found = false;
            errorCode = 0;
            EventArgs eventArgs = lowLevelError.EventArgs;
            if (eventArgs != null)
            {
                if (eventArgs is StatusEventArgs statusEventArgs)
                {
                    errorCode = BitCastToUInt(statusEventArgs.Status);
                    found = true;
                }
                else if (eventArgs is ResultStatusEventArgs resultStatusEventArgs)
                {
                    errorCode = BitCastToUInt(resultStatusEventArgs.Status);
                    found = true;
                }
            }

            if (LowLevelError.EventArgs is ErrorEventArgs errorEventArgs)
            {
                errorCode = BitCastToUInt(errorEventArgs.ErrorCode);
                found = true;
            }

            return found;
        }

        /// <summary>
        /// Reinterprets the bits through a byte round-trip rather than converting the value:
        /// 4294967295 becomes -1, and values up to int.MaxValue are unchanged.
        /// </summary>
        protected int BitCastToInt(uint value)
        {
            return BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
        }

        /// <summary>
        /// Inverse of BitCastToInt: -1 becomes 4294967295, and non-negative values are unchanged.
        /// </summary>
        protected uint BitCastToUInt(int value)
        {
            return BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
        }

        private bool IsFullWindowsInstallerErrorCode(uint status)
        {
            return (status & 0xFFFF0000) == 0x80070000;
        }

        /// <summary>
        /// Hidden only when the first earlier message with a real high-level error was answered
        /// with Result.Ok. With no such message the error is shown.
        /// </summary>
        protected bool IsHiddenError(List<ErrorMessage> previousErrorMessages)
        {
            bool result = false;
            if (FindPreviousSelectedUserOption(previousErrorMessages, out Result previousUserSelectedOption))
            {
                result = IsHiddenHighLevelError(previousUserSelectedOption);
            }

            return result;
        }

        protected bool IsHiddenHighLevelError(Result previousUserSelectedOption)
        {
            return previousUserSelectedOption == Result.Ok;
        }

        /// <summary>
        /// Writes the chosen Result into the engine event args when they are ResultStatusEventArgs
        /// or ResultEventArgs; any other args, or none, are left untouched.
        /// </summary>
        protected void SetResultEventArgResult(LowLevelError lowLevelError, Result resultToSet)
        {
            if (lowLevelError.EventArgs is ResultStatusEventArgs resultStatusEventArgs)
            {
                resultStatusEventArgs.Result = resultToSet;
            }
            else if (lowLevelError.EventArgs is ResultEventArgs resultEventArgs)
            {
                resultEventArgs.Result = resultToSet;
            }
        }

        /// <summary>
        /// Returns true only when the disk-full drive was found and is non-empty, with
        /// driveAvailable then holding FileHelper.IsDriveAvailable for that drive. Otherwise both
        /// outputs are false.
        /// </summary>
        protected bool GetDriveAvailability(out bool driveAvailable)
        {
            bool success = false;
            driveAvailable = false;
            if (FindOutOfDiskSpaceInstallationTargetDrive(LowLevelError, out string drive))
            {
                if (!string.IsNullOrEmpty(drive))
                {
                    driveAvailable = FileHelper.IsDriveAvailable(drive);
                    success = true;
                }
            }

            return success;
        }
    }
}
