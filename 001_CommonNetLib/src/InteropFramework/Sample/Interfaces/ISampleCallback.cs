/*
 * Sample callback whose one method takes a number and text and hands a number and text back
 * through ref parameters.
 */
namespace CommonNetLib.InteropFramework.Sample.Interfaces
{
    public interface ISampleCallback
    {
        bool CallbackMethod(int value, string text, ref int returnValue, ref string returnText);
    }
}
