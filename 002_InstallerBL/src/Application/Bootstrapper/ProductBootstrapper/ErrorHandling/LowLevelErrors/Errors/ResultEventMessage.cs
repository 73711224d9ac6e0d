/*
 * Event message for ResultEventArgs whose ToString reports the event's Result and type. If the
 * stored args are not ResultEventArgs it reports only the type, or "null" when there are none.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors
{
    public class ResultEventMessage : EventMessage
    {
        public ResultEventMessage(ResultEventArgs eventArgs) : base(eventArgs)
        {
        }

        public override string ToString()
        {
            string m;
            if (EventArgs is ResultEventArgs args)
            {
                m = $"[{nameof(ResultEventMessage)}] Result= {args.Result}  Type: {EventArgs?.GetType()}";
            }
            else
            {
                m = $"[{nameof(ResultEventMessage)}] Type: {EventArgs?.GetType().ToString()??"null"}";
            }

            return m;
        }
    }
}
