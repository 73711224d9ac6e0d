/*
 * Classifies a bootstrapper event together with a separately supplied error code. Any nonzero code
 * counts as an error. IsToIgnore decides from the concrete event args type whether the event can
 * be passed over. ToString writes a log line whose layout also depends on that type and includes a
 * system description of the code.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors
{
    public class MsiResultLowLevelError : ResultLowLevelError
    {
        public MsiResultLowLevelError(int errorCode, EventArgs eventArgs) : base(errorCode, eventArgs)
        {
            Result = Result.None;
        }

        public override bool IsAnError()
        {
            return ErrorCode == 0 ? false : true;
        }

        /// <summary>
        /// Cases are tried from top to bottom, so args that match an earlier case never reach a
        /// later one; args of any unlisted type are not ignored.
        /// </summary>
        public override bool IsToIgnore()
        {
            bool isToBeIgnored = false;
            switch (EventArgs)
            {
                case ResultStatusEventArgs rsArgs:
                    // For example, Result Ignore with Status 0 is ignored, while Ignore with
                    // Status 3 is not.
                    isToBeIgnored = rsArgs.Result == Result.Ignore && rsArgs.Status == 0;
                    break;

                // ErrorEventArgs that reach this case are never ignored.
                case ErrorEventArgs _:
                    break;

                case ResultEventArgs rArgs:
                    
                    // TryAgain and None count as ignorable alongside Ignore.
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
            switch (EventArgs)
            {
                case ResultStatusEventArgs rsArgs:
                    // Recommendation here is this object's own Result, not the event's.
                    sb.Append(
                        $"[{GetType().Name}] EventArgs type = {EventArgs.GetType()} ErrorCode = {ErrorCode} Result: {rsArgs.Result}  Status={rsArgs.Status} Description={FindErrorDescription()}  Recommendation={Result} IsToIgnore: {IsToIgnore()}");
                    break;

                case ErrorEventArgs args:
                    sb.Append(
                        $"[{GetType().Name}] EventArgs type = {EventArgs.GetType()} ErrorCode = {ErrorCode} PackageId: {args?.PackageId??"null"} ErrorCode={args?.ErrorCode:X8} Message: {args?.ErrorMessage??"null"} Description={FindErrorDescription()} UIHint: {args?.UIHint} Recommendation={args?.Result}  IsToIgnore: {IsToIgnore()}");
                    // For ErrorEventArgs, each Data string is appended in single quotes after the
                    // summary.
                    if (args?.Data != null)
                    {
                        foreach (string s in args.Data?.ToList())
                        {
                            sb.Append($" '{s}'");
                        }
                    }

                    break;

                case ResultEventArgs resultE:
                    sb.Append(
                        $"[{GetType().Name}] EventArgs type = {EventArgs.GetType()} ErrorCode = {ErrorCode} Result: {resultE.Result} Description={FindErrorDescription()}  Recommendation={Result} IsToIgnore: {IsToIgnore()}");
                    break;

                case StatusEventArgs progressArgs:
                    sb.Append(
                        $"[{GetType().Name}] EventArgs type = {EventArgs.GetType()} ErrorCode = {ErrorCode} Status={progressArgs.Status} Description={FindErrorDescription()}  Recommendation={Result} IsToIgnore: {IsToIgnore()}");
                    break;
                // Args of any other type get only their type, the code and the ignore flag.
                default:
                    sb.Append(
                        $"[{GetType().Name}] EventArgs type = {EventArgs.GetType()} ErrorCode = {ErrorCode} IsToIgnore: {IsToIgnore()}");
                    break;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns "OK" for code 0. Any other code is described by the message that Win32Exception
        /// looks up for it, with a hex fallback when that message is empty.
        /// </summary>
        private string FindErrorDescription()
        {
            string description = "OK";
            if (ErrorCode != 0)
            {
                Win32Exception win32Ex = new Win32Exception(ErrorCode);
                if (!string.IsNullOrEmpty(win32Ex.Message))
                    description = win32Ex.Message;
                else 
                    description = String.Format("No Win32 error desc for {0:X8}", ErrorCode);
            }

            return description;
        }
    }
}
