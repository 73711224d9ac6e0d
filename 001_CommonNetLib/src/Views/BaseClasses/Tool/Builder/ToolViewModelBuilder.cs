namespace CommonNetLib.Views.BaseClasses.Tool.Builder
{
    /// <summary>
    /// Base of the builders that make a tool's dashboard tree.
    /// </summary>
    public class ToolViewModelBuilder
    {
    }
}
