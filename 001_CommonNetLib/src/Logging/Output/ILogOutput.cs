using CommonNetLib.Logging.Formatter;
using CommonNetLib.Logging.Type;

namespace CommonNetLib.Logging.Output
{
    /// <summary>
    /// A target that log messages are written to.
    /// </summary>
    public interface ILogOutput
    {
        IFormatter Formatter { get; }
        string Name { get; }
        void Write(string source, LogMsgType type, string msg, bool newLine = true);
    }
}
