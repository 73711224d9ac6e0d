/*
 * Gathers each potentiometer child of a potentiometers element into a Potentiometers collection,
 * keeping document order and handing each element to a fresh potentiometer parser. Children with
 * other names are skipped, so an element with none of them yields an empty collection.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Hardware;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Hardware;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Hardware
{
    public class PotentiometersParser : XmlParser, IPotentiometersParser
    {
        public IPotentiometers Parse(XmlNode potentiometersNode)
        {
            List<IPotentiometer> potentiometerAccess = new List<IPotentiometer>();

            foreach (XmlNode childNode in potentiometersNode)
            {
                if (childNode.Name == XmlConstants.ElementPotentiometer)
                {
                    IPotentiometer potentiometer = ParsePotentiometer(childNode);

                    potentiometerAccess.Add(potentiometer);
                }
            }

            return new Potentiometers(potentiometerAccess);
        }

        private IPotentiometer ParsePotentiometer(XmlNode potentiometerNode)
        {
            IPotentiometerParser potentiometerParser = CreatePotentiometerParser();

            return potentiometerParser.Parse(potentiometerNode);
        }

        /// <summary>
        /// This virtual factory is invoked once per potentiometer element, and a subclass can
        /// override it to change how single potentiometers are parsed.
        /// </summary>
        protected virtual IPotentiometerParser CreatePotentiometerParser()
        {
            return new PotentiometerParser();
        }
    }
}
