namespace UavEscNetLib.InteropFramework.Sample.Interfaces
{
    // Must be public to be accessible in interop framework
    public interface ISampleUavEscCallback
    {
        /// <summary>
        /// The two ref parameters let the implementer pass results back to the caller.
        /// </summary>
        bool CallbackMethod(int value, string text, ref int returnValue, ref string returnText);
    }
}
