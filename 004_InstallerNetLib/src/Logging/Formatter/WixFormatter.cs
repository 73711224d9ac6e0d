/*
 * Builds log lines for the WiX engine log in the same "[thread] [source] Type: message" layout as
 * the session formatter, leaving out the source bracket when the source is null or empty. The
 * label is the enum name, with Fatal upper-cased to "FATAL", so every type, including Frame and
 * Info2, gets a label.
 */
using System;
using System.Threading;
using CommonNetLib.Logging.Formatter;
using CommonNetLib.Logging.Type;

namespace InstallerNetLib.Logging.Formatter
{
    class WixFormatter : IFormatter
    {
        public string Format(string source, LogMsgType type, string msg)
        {
            string message = string.Empty;
            int threadId = Thread.CurrentThread.ManagedThreadId;
            string typeStr = ConvertLogMsgTypeToString(type);


            if (!string.IsNullOrEmpty(source))
            {
                message = $"[{threadId}] [{source}] {typeStr}: {msg}";
            }
            else
            {
                message = $"[{threadId}] {typeStr}: {msg}";
            }
            return message;
        }

        private string ConvertLogMsgTypeToString(LogMsgType type)
        {
            if (type == LogMsgType.Fatal)
            {
                return type.ToString().ToUpper();
            }
            return type.ToString();
        }
    }
}
