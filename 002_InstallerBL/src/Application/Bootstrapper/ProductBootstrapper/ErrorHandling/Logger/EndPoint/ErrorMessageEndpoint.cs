/*
 * Base for receivers of error messages that also keeps a list of status events whose errors count
 * as canceled. A caller registers an event with CancelErrorsFromEvent, which marks it Cancel and
 * stores it. A subclass can then ask IsEventCanceled whether an incoming message matches a stored
 * event, and remove that entry with ResetEventsToIgnore. The list is created on first use, and
 * every read or change of it in this class happens inside a lock on the instance.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Logger.EndPoint
{
    public abstract class ErrorMessageEndpoint
    {
        #region Private Attributes
        /// <summary>
        /// Backing store for CancelErrorFromEvents; it stays null until the property is first read.
        /// </summary>
        private List<ResultStatusEventArgs> _cancelErrorFromEvents = null;
        #endregion

        #region Public methods
        public abstract void ReceiveMessage(object sender, ErrorMessageEventArgs args);

        #endregion

        #region Private Properties
        private List<ResultStatusEventArgs> CancelErrorFromEvents
        {
            get
            {
                return (_cancelErrorFromEvents == null) ? _cancelErrorFromEvents = CreateCancelErrorFromEvents() : _cancelErrorFromEvents;
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Scans every registered event without stopping at the first hit, so when several match,
        /// the last match in the list is returned through canceledEvent. With no match it returns
        /// false and a null event.
        /// </summary>
        protected bool IsEventCanceled(ErrorMessageEventArgs eventArgs, out ResultStatusEventArgs canceledEvent)
        {
            bool isEventCanceled = false;
            canceledEvent = null;
            lock (this)
            {
                foreach (var errorEvent in CancelErrorFromEvents)
                {
                    if (IsEventCanceled(eventArgs, errorEvent))
                    {
                        isEventCanceled = true;
                        canceledEvent = errorEvent;
                    }
                }
            }

            return isEventCanceled;
        }

        private bool IsEventCanceled(ErrorMessageEventArgs eventArgs, ResultStatusEventArgs cancelEvent)
        {
            bool eventCanceled = false;
            // Matches only when the message wraps a ResultLowLevelError whose ErrorCode equals the
            // stored event's Status and the stored event still says Cancel. For example, a stored
            // event with Status 7 matches an error with ErrorCode 7.
            if ((eventArgs.ErrorMessage.LowLevelError is ResultLowLevelError errorEvent &&
                 cancelEvent != null &&
                 cancelEvent.Status == errorEvent.ErrorCode && cancelEvent.Result == Result.Cancel)) eventCanceled = true;
            return eventCanceled;
        }
        private List<ResultStatusEventArgs> CreateCancelErrorFromEvents()
        {
            return new List<ResultStatusEventArgs>();
        }
        #endregion

        #region Public Methods
        public void CancelErrorsFromEvent(ResultStatusEventArgs eventArgs)
        {
            try
            {
                if (eventArgs != null)
                {
                    // Setting Cancel here is what lets the Result check in IsEventCanceled succeed
                    // later.
                    eventArgs.Result = Result.Cancel;
                    lock (this)
                    {
                        // An event that is already registered is not added a second time.
                        if (!CancelErrorFromEvents.Contains(eventArgs)) CancelErrorFromEvents.Add(eventArgs);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged with the class and method name and then swallowed, so
                // callers get no exception from here.
                WixLogger.Exception(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, ex);
            }
            
        }

        protected void ResetEventsToIgnore(ResultStatusEventArgs eventToReset)
        {
            if (eventToReset != null)
            {
                lock (this)
                {
                    if (CancelErrorFromEvents.Contains(eventToReset)) CancelErrorFromEvents.Remove(eventToReset);
                }
            }
        }
        #endregion


    }
}
