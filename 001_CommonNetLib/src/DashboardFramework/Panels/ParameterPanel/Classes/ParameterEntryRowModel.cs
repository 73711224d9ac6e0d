/*
 * Tree grid row for one parameter. Its attributes define the grid columns, their formats and
 * widths, and its Value column holds the live parameter view model that the cell template selector
 * renders.
 */
namespace CommonNetLib.DashboardFramework.Panels.ParameterPanel.Classes
{
    using System.Windows;
    using CommonNetLib.Controls.Parameters;
    using CommonNetLib.Controls.TreeGridCtrl;
    using CommonNetLib.Controls.TreeGridCtrl.Classes;

    public class ParameterEntryRowModel : TreeGridRowModel
    {
        /// <summary>
        /// Backing field for Value, so that assigning a new view model can raise PropertyChanged.
        /// </summary>
        private ParameterViewModelBase _value;

        public string UniqueId { get; set; }

        /// <summary>
        /// X4 pads to four hex digits, so an index of 26 is shown as "0x001A".
        /// </summary>
        [TreeGridDataColumn(DisplayName = "Index", DisplayFormat = "0x{0:X4}", HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center, Width = "SizeToCells")]
        public ushort Index { get; set; }

        /// <summary>
        /// X2 pads to two hex digits, so a subindex of 5 is shown as "0x05".
        /// </summary>
        [TreeGridDataColumn(DisplayName = "SubIndex", DisplayFormat = "0x{0:X2}", HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center, Width = "SizeToHeader")]
        public byte SubIndex { get; set; }

        [TreeGridDataColumn(DisplayName = "Name", HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center, Width = "6*")]
        public string Name { get; set; }

        [TreeGridDataColumn(DisplayName = "Type", HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center, Width = "SizeToCells")]
        public string Type { get; set; }

        [TreeGridDataColumn(DisplayName = "Bits", HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center, Width = "70")]
        public string Bits { get; set; }

        [TreeGridDataColumn(DisplayName = "Access", HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center, Width = "SizeToHeader")]
        public string Access { get; set; }

        /// <summary>
        /// The cell holds a view model rather than a plain value, which is why sorting is turned
        /// off for this column.
        /// </summary>
        [TreeGridDataColumn(DisplayName = "Value", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Stretch, CanUserSort = false, Width = "3*")]
        public ParameterViewModelBase Value
        {
            get
            {
                return this._value;
            }

            set
            {
                this._value = value;
                // Raising the change lets the grid swap the cell content when a new view model is
                // assigned after the row exists.
                this.OnPropertyChanged(nameof(this.Value));

                return;
            }
        }

        public string StructVariable { get; set; }

        public uint BitOffset { get; set; }

        /// <summary>
        /// Combines index, subindex and name in the grid's hex formats; for example, Index 0x6040,
        /// SubIndex 0 and Name "Speed" give "0x6040 0x00 Speed".
        /// </summary>
        public override string GetSourceItemId()
        {
            string id = $"0x{this.Index:X4} 0x{this.SubIndex:X2} {this.Name}";
            return id;
        }
    }
}
