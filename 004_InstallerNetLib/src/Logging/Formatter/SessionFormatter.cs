/*
 * Builds the text of one log line for the installer session log: the managed id of the calling
 * thread in brackets, then the source in brackets when it is not null or empty, then a type label
 * and the message. For example, thread 7, source "Setup", Info and "done" give "[7] [Setup] Info:
 * done", and with no source the result is "[7] Info: done".
 */
using CommonNetLib.Logging.Formatter;
using CommonNetLib.Logging.Type;
using System;
using System.Threading;

namespace InstallerNetLib.Logging.Formatter
{
    class SessionFormatter : IFormatter
    {
        public string Format(string source, LogMsgType type, string msg)
        {
            string logMsg = string.Empty;
            int threadId = Thread.CurrentThread.ManagedThreadId;
            string typeStr = ConvertLogMsgTypeToString(type);

            if (!string.IsNullOrEmpty(source))
            {
                logMsg = $"[{threadId}] [{source}] {typeStr}: {msg}";
            }
            else
            {
                logMsg = $"[{threadId}] {typeStr}: {msg}";
            }
            return logMsg;
        }

        /// <summary>
        /// Fatal is labelled "ERROR" rather than by its own name. Any type not listed, such as
        /// Frame or Info2, gets an empty label, so the line reads "[7] : done".
        /// </summary>
        private string ConvertLogMsgTypeToString(LogMsgType type)
        {
            string typeAsString = string.Empty;
            switch (type)
            {
                case LogMsgType.Exception:
                    typeAsString = "Exception";
                    break;
                case LogMsgType.Debug:
                    typeAsString = "Debug";
                    break;
                case LogMsgType.Fatal:
                    typeAsString = "ERROR";
                    break;
                case LogMsgType.Timing:
                    typeAsString = "Timing";
                    break;
                case LogMsgType.Info:
                    typeAsString = "Info";
                    break;
            }
            return typeAsString;
        }
    }
}
