namespace CommonNetLib.InteropFramework.Interfaces
{
    /// <summary>
    /// Marker of every callback interface the native host implements.
    /// </summary>
    public interface IInteropCallback
    {
    }
}
