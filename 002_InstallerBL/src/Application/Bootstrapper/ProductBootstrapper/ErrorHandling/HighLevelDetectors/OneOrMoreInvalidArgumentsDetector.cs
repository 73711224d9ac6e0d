/*
 * Maps a single DaltelixErrors value, OneOrMoreInvalidArguments, carried in the low-level error's
 * event arguments, to a OneOrMoreInvalidArgumentsHighLevelError. Unlike the other detectors, it
 * ignores the low-level error's type and result codes and looks only at EventArgs. When there is a
 * match, it sets the low-level result to Abort, asks the base whether the error is hidden given
 * the earlier messages, and returns the result built by CreateResult.
 */
using System;
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    public class OneOrMoreInvalidArgumentsDetector : HighLevelDetector
    {
        #region private methods

        private OneOrMoreInvalidArgumentsHighLevelError CreateHighLevelError(bool hidden)
        {
            return new OneOrMoreInvalidArgumentsHighLevelError { Hidden = hidden };
        }

        #endregion private methods
          
        #region public methods

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            // Null until a match, so a caller that reads it after a false return gets null.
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

            // The as-cast yields null for any other event args type and for null EventArgs, so
            // neither case ever matches.
            if (!ReferenceEquals(LowLevelError.EventArgs as DaltelixErrorEventArgs, null))
            {
                if (((DaltelixErrorEventArgs)LowLevelError.EventArgs).DaltelixError ==
                    DaltelixErrors.OneOrMoreInvalidArguments)
                {
                    res = true;
                }
            }
            return res;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages)
        {
            // Abort is applied before the hidden flag and the result are built, as in the other
            // detectors.
            SetResultEventArgResult(LowLevelError, Result.Abort);
            bool hidden = IsHiddenError(previousErrorMessages);
            OneOrMoreInvalidArgumentsHighLevelError oneOrMoreInvalidArgumentsHighLevelError = CreateHighLevelError(hidden);

            return CreateResult(oneOrMoreInvalidArgumentsHighLevelError);
        }
        #endregion public methods

    }
}
