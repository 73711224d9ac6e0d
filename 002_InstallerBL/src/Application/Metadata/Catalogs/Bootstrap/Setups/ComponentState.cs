using System.Xml;

namespace InstallerBL.Application.Metadata.Catalogs.Bootstrap.Setups
{
    /// <summary>
    /// State of one component (product, release, use case, package or feature) given by a product
    /// setup file: <c>&lt;ComponentState uniqueID="..." Preselected="true" Visible="false"/&gt;</c>.
    /// The attributes present in the file are marked as used.
    /// </summary>
    public class ComponentState
    {
        private ComponentStateAttribute _usedAttributes;

        public string UniqueId { get; set; }

        public bool? Preselected { get; set; }

        public bool? Visible { get; set; }

        public bool IsAttributeUsed(ComponentStateAttribute attribute)
        {
            return attribute != ComponentStateAttribute.Undefined && (_usedAttributes & attribute) == attribute;
        }

        public void ResetUseAttribute(ComponentStateAttribute attribute)
        {
            _usedAttributes &= ~attribute;
        }

        public void Read(XmlNode node)
        {
            UniqueId = node.Attributes?["uniqueID"]?.Value;
            Preselected = ReadBool(node, nameof(Preselected), ComponentStateAttribute.Preselected);
            Visible = ReadBool(node, nameof(Visible), ComponentStateAttribute.Visible);
        }

        private bool? ReadBool(XmlNode node, string attributeName, ComponentStateAttribute attribute)
        {
            bool? result = null;
            if (bool.TryParse(node.Attributes?[attributeName]?.Value, out var value))
            {
                result = value;
                _usedAttributes |= attribute;
            }

            return result;
        }

        public override string ToString()
        {
            return $"ComponentState: uniqueID='{UniqueId}' Preselected='{Preselected}' Visible='{Visible}'";
        }
    }
}
