/*
 * Collects every direct units child of a units list node into a UnitsList, in document order, and
 * skips children with other names. Each units child is parsed by a new parser from an overridable
 * factory method, so a subclass can substitute its own units parser.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Units;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Units
{
    /// <summary>
    /// The parser can interpret a list of units in an XDD file.
    /// </summary>
    public class UnitsListParser : IUnitsListParser
    {
        public IUnitsList Parse(XmlNode unitsListNode)
        {
            List<IUnits> units = new List<IUnits>();
            // A list node with no units children gives an empty UnitsList rather than null.
            foreach (XmlNode node in unitsListNode)
            {
                if (node.Name == XmlConstants.ElementUnits)
                {
                    IUnits unit = ParseUnits(node);
                    units.Add(unit);
                }
            }
            return new UnitsList(units);
        }

        private IUnits ParseUnits(XmlNode unitsNode)
        {
            return CreateUnitsParser().Parse(unitsNode);
        }

        protected virtual IUnitsParser CreateUnitsParser()
        {
            return new UnitsParser();
        }

    }
}
