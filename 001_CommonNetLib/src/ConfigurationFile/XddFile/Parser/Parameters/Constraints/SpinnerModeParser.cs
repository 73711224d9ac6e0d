/*
 * Parses a spinner-mode element into a SpinnerMode made of a spinner type, a float factor, an
 * integer delta and an integer minimum delta. The type comes from the attribute named by
 * AttributeValue. The three numbers come from child elements read by the ref overload of
 * ReadNodeContent.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class SpinnerModeParser : XmlParser, ISpinnerModeParser
    {
        #region Methods
        public ISpinnerMode Parse(XmlNode spinnerModeNode)
        {
            // Each number starts at zero and stays zero when its element is absent. A spinner with
            // only a delta child therefore has factor 0 and minimum delta 0.
            float factor = 0;
            int delta = 0;
            int minDelta = 0;

            var type = ReadNodeAttributeValue(spinnerModeNode, XmlConstants.AttributeValue);
            var spinnerType = ConvertStringToSpinnerType(type);

            // Unrecognised children are skipped, and a repeated element overwrites the earlier
            // value.
            foreach (XmlNode node in spinnerModeNode)
            {
                if(node.Name == XmlConstants.ElementFactor)
                {
                    ReadNodeContent(node, XmlConstants.ElementFactor, ref factor);
                }
                else if (node.Name == XmlConstants.ElementDelta)
                {
                    ReadNodeContent(node, XmlConstants.ElementDelta, ref delta);
                }
                else if (node.Name == XmlConstants.ElementMinDelta)
                {
                    ReadNodeContent(node, XmlConstants.ElementMinDelta, ref minDelta);
                }
            }

            return new SpinnerMode(spinnerType, factor, delta, minDelta);
        }
        #endregion Methods

        #region Private Methods
        /// <summary>
        /// Matching is exact and case-sensitive. Anything else, including a missing attribute, maps
        /// to Undefined instead of failing.
        /// </summary>
        private SpinnerType ConvertStringToSpinnerType(string value)
        {
            switch (value)
            {
                case "delta":
                    return SpinnerType.Delta;
                case "deltaDecimalWhenPressed":
                    return SpinnerType.DeltaDecimalWhenPressed;
                case "factor":
                    return SpinnerType.Factor;
                case "factorWhenPressed":
                    return SpinnerType.FactorWhenPressed;
                default:
                    return SpinnerType.Undefined;
            }
        }
        #endregion Private Methods
    }
}
