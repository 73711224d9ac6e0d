/*
 * Interprets bootstrapper ErrorEventArgs by reading the error code as a WindowsInstallerErrorCodes
 * value. Success and completion codes are not errors, and every other code is. IsToIgnore decides
 * from the event args type, and ToString prints the code both in hex and as its enum name.
 */
using System;
using System.Linq;
using System.Text;
using InstallerInterfacesNetLib.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors
{
    public class WindowsInstallerResultLowLevelError : ResultLowLevelError
    {
        public WindowsInstallerResultLowLevelError(ErrorEventArgs eventArgs) : base(eventArgs)
        {
        }

        public override bool IsAnError()
        {
            switch ((WindowsInstallerErrorCodes) ErrorCode)
            {
                // Success and completion statuses are not errors
                case WindowsInstallerErrorCodes.ERROR_SUCCESS:
                case WindowsInstallerErrorCodes.MSI_INSTALLATION_COMPLETED:
                case WindowsInstallerErrorCodes.MSI_REMOVAL_COMPLETED:
                case WindowsInstallerErrorCodes.MSI_ADVERTISEMENT_COMPLETED:
                case WindowsInstallerErrorCodes.MSI_CONFIGURATION_COMPLETED:
                {
                    return false;
                }
                // Any code outside the five listed, including values the enum does not define,
                // counts as an error.
                default:
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Unlike in MsiResultLowLevelError, a ResultStatusEventArgs with Result Ignore is ignored
        /// whatever its Status. Cases are tried in order, and unlisted types are not ignored.
        /// </summary>
        public override bool IsToIgnore()
        {
            bool isToBeIgnored = false;
            switch (EventArgs)
            {
                case ResultStatusEventArgs rsArgs:
                    isToBeIgnored = rsArgs.Result == Result.Ignore;
                    break;

                // ErrorEventArgs reaching this case are never ignored.
                case ErrorEventArgs _:
                    break;

                case ResultEventArgs rArgs:
                    isToBeIgnored = rArgs.Result == Result.Ignore || rArgs.Result == Result.TryAgain || rArgs.Result == Result.None;
                    break;

                case StatusEventArgs sEventArgs:
                    isToBeIgnored = sEventArgs.Status == 0;
                    break;
            }

            return isToBeIgnored;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (EventArgs is ErrorEventArgs args)
            {
                // The cast prints the enum member name, or the plain number when the code is not a
                // defined member. For example, if 255 has no member, the code shows as
                // 000000FF(255).
                sb.Append(
                    $"[{GetType().Name}] PackageId: {args.PackageId??"null"} ErrorCode={args.ErrorCode:X8}({(WindowsInstallerErrorCodes) ErrorCode}) Message: {args.ErrorMessage??"null"} UIHint: {args.UIHint} Recommendation={args.Result}");
                if (args.Data != null)
                {
                    foreach (string s in args.Data?.ToList())
                    {
                        sb.Append($" '{s}'");
                    }
                }
            }
            else
            {
                sb.Append($"[{GetType().Name}] EventArgs is of type " + EventArgs.GetType().Name);
            }

            return sb.ToString();
        }
    }
}
