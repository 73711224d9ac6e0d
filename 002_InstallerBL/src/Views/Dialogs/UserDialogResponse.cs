/*
 * Answers from a user dialog; Undefined, being zero, is the default.
 */
namespace InstallerBL.Views.Dialogs
{
    public enum UserDialogResponse
    {
        Undefined,
        Uninstall,
        Cancel,
    }
}
