/*
 * Low-level error that holds an error code and a settable recommended Result next to the event
 * args. One constructor takes the code explicitly and starts with Result None; the other copies
 * both values from ErrorEventArgs.
 */
using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors
{
    public class ResultLowLevelError : LowLevelError
    {
        public ResultLowLevelError(int errorCode, EventArgs eventArgs) : base(eventArgs)
        {
            ErrorCode = errorCode;
            Result = Result.None;
        }

        public ResultLowLevelError(EventArgs eventArgs) : base(eventArgs)
        {
            // For any other args type, ErrorCode stays 0 and Result keeps its default.
            if (eventArgs is ErrorEventArgs args)
            {
                ErrorCode = args.ErrorCode;
                Result = args.Result;
            }
        }

        public int ErrorCode { get; }

        public Result Result { get; set; }


        public override string ToString()
        {
            return $"ErrorCode={ErrorCode:X8} Result={Result} Type: {EventArgs?.GetType().ToString()??"null"}";
        }
    }
}
