/*
 * A single-method callback that returns an integer function id.
 */
namespace CommonNetLib.Views.BaseClasses.Tool.Interfaces
{
    public interface IToolViewModelCallback
    {
        //***********
        // functions
        //***********

        int GetFunctionId();
    }
}
