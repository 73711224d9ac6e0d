/*
 * Empty builder type: one parameterless constructor, no state and no build methods.
 */
namespace CommonNetLib.DialogViews.BaseClasses.Dialog.Builder
{
    public class DialogViewModelBuilder
    {
        public DialogViewModelBuilder()
        {
        }
    }
}
