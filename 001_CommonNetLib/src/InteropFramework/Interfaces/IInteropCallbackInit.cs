/*
 * Lets an interop object be given, cleared and asked for its IInteropCallback, with
 * InitCallbackInterface answering with a bool.
 */
namespace CommonNetLib.InteropFramework.Interfaces
{
    public interface IInteropCallbackInit
    {
        bool InitCallbackInterface(IInteropCallback callback);
        void ResetCallbackInterface();
        IInteropCallback GetCallbackInterface();
    }
}
