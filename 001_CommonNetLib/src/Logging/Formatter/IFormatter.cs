using CommonNetLib.Logging.Type;

namespace CommonNetLib.Logging.Formatter
{
    /// <summary>
    /// Turns a log message into the text line an output writes.
    /// </summary>
    public interface IFormatter
    {
        string Format(string source, LogMsgType type, string msg);
    }
}
