namespace CommonNetLib.DialogViews.BaseClasses.Dialog.Interfaces
{
    /// <summary>
    /// Callback the host gives a dialog.
    /// </summary>
    public interface IDialogViewModelCallback
    {
    }
}
