/*
 * Collects the ComponentState children of a ComponentStates node in document order and looks them
 * up by uniqueID.
 */
using System.Collections.Generic;
using System.Xml;
using InstallerNetLib.Definitions;

namespace InstallerBL.Application.Metadata.Catalogs.Bootstrap.Setups
{
    public class ComponentStates
    {
        public List<ComponentState> Items { get; } = new List<ComponentState>();

        public ComponentState FindState(string uniqueId)
        {
            // Returns the first state whose id matches by ordinal, case-sensitive comparison, or
            // null if none does. A later duplicate id is never returned.
            return Items.Find(state => state.UniqueId == uniqueId);
        }

        /// <summary>
        /// Appends without clearing, so reading twice duplicates the states.
        /// </summary>
        public void Read(XmlNode node)
        {
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.Name == InstallerConstants.InstallerCatalogComponentStateTagname)
                {
                    var state = new ComponentState();
                    state.Read(childNode);
                    Items.Add(state);
                }
            }
        }
    }
}
