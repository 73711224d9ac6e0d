/*
 * Tree grid row with two columns: a parameter index shown in hex and a name.
 */
namespace CommonNetLib.DashboardFramework.Panels.ParameterPanel.Classes
{
    using CommonNetLib.Controls.TreeGridCtrl;
    using CommonNetLib.Controls.TreeGridCtrl.Classes;

    public class ParameterEntryBaseRowModel : TreeGridRowModel
    {
        /// <summary>
        /// X4 pads to four hex digits, so 4096 is shown as "0x1000".
        /// </summary>
        [TreeGridDataColumn(DisplayFormat = "0x{0:X4}")]
        public ushort Index { get; set; }

        [TreeGridDataColumn]
        public string Name { get; set; }
    }
}
