/*
 * Plain data holder for one parameter entry, with identity, index, subindex, bit, name, type,
 * access and struct placement fields and no behavior of its own.
 */
namespace CommonNetLib.DashboardFramework.Panels.ParameterPanel.Classes
{
    public class ParameterEntryCacheItem
    {
        public string UniqueId { get; set; }

        public ushort Index { get; set; }

        public byte SubIndex { get; set; }

        public string Bit { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string Access { get; set; }

        public bool Structured { get; set; }

        public string StructVariable { get; set; }

        public uint BitOffset { get; set; }
    }
}
