namespace CommonNetLib.Logging.Type
{
    /// <summary>
    /// The kind of a log message; the outputs map it to their own levels.
    /// </summary>
    public enum LogMsgType
    {
        Exception,
        Debug,
        Fatal,
        Timing,
        Info,
        Frame,
        Info2
    }
}
