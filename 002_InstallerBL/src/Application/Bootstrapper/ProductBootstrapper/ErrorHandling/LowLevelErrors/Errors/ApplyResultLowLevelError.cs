/*
 * Wraps bootstrapper ErrorEventArgs as a result low-level error whose IsAnError always returns
 * true. The base constructor copies the error code and the recommended result from the event args,
 * and ToString renders a one-line summary for the log.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Linq;
using System.Text;
using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors
{
    public class ApplyResultLowLevelError : ResultLowLevelError
    {
        public ApplyResultLowLevelError(ErrorEventArgs eventArgs) : base(eventArgs)
        {
        }

        public override bool IsAnError()
        {
            return true;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (EventArgs is ErrorEventArgs args)
            {
                // Writes the type name, package id, error code as eight hex digits (255 becomes
                // 000000FF), message, UI hint and recommended result. A null package id or message
                // prints as "null".
                sb.Append(
                    $"[{GetType().Name}] PackageId: {args?.PackageId??"null"} ErrorCode={args?.ErrorCode:X8} Message: {args?.ErrorMessage??"null"} UIHint: {args?.UIHint} Recommendation={args?.Result}");
                if (args?.Data != null)
                {
                    // Each Data string is appended in single quotes after the summary.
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
