/*
 * Callbacks a controller view model uses to report active view changes and fullscreen toggles, and
 * to validate or show views by function id.
 */
namespace CommonNetLib.Views.Controller.Interfaces
{
    public interface IControllerViewModelCallback
    {
        //***********
        // functions
        //***********

        void OnActiveViewChanged(int oldFunctionId, int newFunctionId);

        void OnToggleFullscreenMode();

        bool ValidateShowView(int functionId, bool showMsg);

        bool ShowSiblingView(int functionId);
    }
}
