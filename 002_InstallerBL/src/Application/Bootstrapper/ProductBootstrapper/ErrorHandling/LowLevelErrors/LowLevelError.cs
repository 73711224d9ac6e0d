/*
 * Wraps one engine event argument object and answers two questions about it: whether it is an
 * error, which this base form never reports, and whether its outcome can be ignored. IsToIgnore
 * looks at the concrete argument type and its Result or Status field. ToString renders the type
 * and those same fields for logs. Both checks are virtual, so subclasses can replace them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors
{
    public class LowLevelError
    {
        public LowLevelError(EventArgs eventArgs)
        {
            EventArgs = eventArgs;
        }
        public EventArgs EventArgs { get; }

        /// <summary>
        /// The base answer is false for every event; a derived type has to override this to flag a
        /// real error.
        /// </summary>
        public virtual bool IsAnError()
        {
            return false;
        }

        public virtual bool IsToIgnore()
        {
            var shallBeIgnored = false;

            // Cases are tested top to bottom and only the first match applies, so moving a case
            // changes which rule a derived argument type gets.
            switch (EventArgs)
            {
                case ResultStatusEventArgs resultStatusEventArgs:
                    shallBeIgnored = resultStatusEventArgs.Result == Result.Ignore;
                    break;
                
                // Files-in-use events are never reported as ignorable here, whatever Result they
                // carry.
                case ExecuteFilesInUseEventArgs _:
                    break;
                
                case ResultEventArgs resultEventArgs:
                    // For example, a Result of Retry or Cancel is kept, while Ignore, TryAgain or
                    // None marks the event as ignorable.
                    shallBeIgnored = resultEventArgs.Result == Result.Ignore ||
                                     resultEventArgs.Result == Result.TryAgain ||
                                     resultEventArgs.Result == Result.None;
                    break;
                
                case StatusEventArgs statusEventArgs:
                    // A Status of 0 marks the event as ignorable; any other status is kept.
                    shallBeIgnored = statusEventArgs.Status == 0;
                    break;
                
                // A null argument object, like any type not matched above, is reported as not
                // ignorable.
                case null:
                    break;
            }

            return shallBeIgnored;
        }
        
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append($"Type={EventArgs.GetType()} ");

            // DaltelixErrorEventArgs text is added first, and the switch below may then append
            // result or status fields after it.
            if (EventArgs is DaltelixErrorEventArgs daltelixErrorEventArgs)
            {
                sb.Append($" {daltelixErrorEventArgs}]");
            }

            switch (EventArgs)
            {
                case ResultStatusEventArgs resultStatusEventArgs:
                    sb.Append($" status = {resultStatusEventArgs.Status} result = {resultStatusEventArgs.Result}]");
                    break;
                
                case ResultEventArgs resultEventArgs:
                    sb.Append($" result = {resultEventArgs.Result}]");
                    break;

                case StatusEventArgs statusEventArgs:
                    sb.Append($" status = {statusEventArgs.Status}]");
                    break;
            }
            
            return sb.ToString();
        }
        
        private string ErrorEventArgsToString(ErrorEventArgs e)
        {
            var sb = new StringBuilder();
            sb.Append(
                $"ErrorMessage: {e.ErrorMessage ?? "null"} ErrorType: {e.ErrorType} PackageId: {e.PackageId ?? "null"} ErrorCode: {e.ErrorCode} UiHint: {e.UIHint} Data:");
            AddData(e.Data, sb);
            sb.Append($"Recommended result from engine: {e.Result}");

            return sb.ToString();
        }
        
        private static void AddData(IList<string>? data, StringBuilder sb)
        {
            if (data == null)
            {
                sb.Append("null");
                return;
            }
            
            sb.Append($"itemCount={data.Count} ");
            if (data.Count > 0)
            {
                foreach (var item in data)
                {
                    if (item != null)
                        sb.Append("'" + item + "' ");
                    else
                        sb.Append("null ");
                }
            }
        }
    }
}
