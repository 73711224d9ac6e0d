using System.Windows.Controls;

namespace CommonNetLib.Views.BaseClasses.Tool
{
    /// <summary>
    /// Base of the tool views; their view model is their DataContext.
    /// </summary>
    public class ToolView : UserControl
    {
    }
}
