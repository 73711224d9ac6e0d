/*
 * Turns a parameter list element into a flat list of entries in ascending index order, placing
 * each new entry after the last one whose index is not greater than its own. A parameter element
 * with an explicit sub-index is placed once, while one without is cloned for every sub-index in
 * its min-to-max range. A parameter that shares its index with a plain sub-index-0 entry folds
 * that entry into a new structured entry, and later parameters with the same index are appended to
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters
{
    public class ParameterListParser : DataElementParser, IParameterListParser
    {
        /// <summary>
        /// When true, the sub-index-0 parameter stays inside the structured entry it is folded
        /// into; when false it is dropped and only the higher sub-indices remain.
        /// </summary>
        public bool ShowSubIndexZero { get; set; } = true;

        public IParameterList Parse(XmlNode parameterListNode)
        {
            var parameters = new List<IParameterEntryBase>();
            foreach (XmlNode childNode in parameterListNode)
            {
                if (childNode.Name == XmlConstants.ElementParameter)
                {
                    var parameter = ParseParameter(childNode);
                    // The presence of a SubIndex child decides the path. Without one, the
                    // MinSubIndex and MaxSubIndex children define a range, and if those are
                    // missing too both read as 0, which gives a single clone with sub-index 0.
                    if (childNode.SelectSingleNode(XmlConstants.ElementSubIndex) != null) AddParameter(parameters, parameter, ShowSubIndexZero);
                    else AddParameterRange(childNode, parameter, parameters, ShowSubIndexZero);
                }
                else if (childNode.Name == XmlConstants.ElementStructuredParameter)
                {
                    var structuredParameter = ParseStructuredParameter(childNode);
                    if (parameters.Any())
                    {
                        // FindLastIndex returns -1 when every existing entry has a larger index,
                        // so the insert lands at position 0; entries with an equal index keep
                        // their place before the new one.
                        var index = parameters.FindLastIndex(i => i.Index <= structuredParameter.Index);
                        parameters.Insert(index + 1, structuredParameter);
                    }
                    else
                    {
                        parameters.Add(structuredParameter);
                    }
                }
            }
            return new ParameterList(parameters);
        }

        private void AddParameterRange(XmlNode parameterNode, IParameterEntry parameter, List<IParameterEntryBase> parameters, bool showSubIndexZero)
        {
            ReadMinMaxSubIndex(parameterNode, out var minSubIndex, out var maxSubIndex);
            // The counter is an int, so a maximum of 255 still ends the loop, and a maximum below
            // the minimum adds nothing. For min 1 and max 3, three clones get sub-indices 1, 2 and
            // 3.
            for (int subIndex = minSubIndex; subIndex <= maxSubIndex; subIndex++)
            {
                var newParameter = ParameterClone(parameter, minSubIndex, (byte)subIndex);
                AddParameter(parameters, newParameter, showSubIndexZero);
            }
        }

        /// <summary>
        /// Adds a parameter element to the list of parameters. It is possible that the same parameter element is defined in different parts of the XDD file
        /// and it's necessary to check if it's part of an already existing element like an array or record. If it is part of such element, the parameter needs
        /// to be added to this existing element. Otherwise, a new structured parameter is created containing the original parameter and the new one.
        /// </summary>
        private void AddParameter(List<IParameterEntryBase> parameters, IParameterEntry parameterNew, bool showSubIndexZero)
        {
            if (parameters.Any())
            {
                var index = parameters.FindLastIndex(i => i.Index <= parameterNew.Index);
                // A matching structured entry simply takes the new parameter at the end of its
                // member list, with no check on sub-index order or duplicates.
                if (index >= 0 && parameters[index].Index == parameterNew.Index && parameters[index] is IStructuredParameterEntry structuredParameter)
                {
                    structuredParameter.Parameters.Add(parameterNew);
                }
                else if (index >= 0 && parameters[index].Index == parameterNew.Index && parameters[index] is IParameterEntry parameter)
                {
                    // Example: index 0x2000 holds a plain sub-index-0 entry and sub-index 1
                    // arrives, so both move into one structured entry at that position; when
                    // sub-index 2 arrives next, the first branch appends it. A plain entry with a
                    // non-zero sub-index instead gets the new one as a separate neighbour.
                    if (parameter.SubIndex == 0) AddStructuredParameter(parameters, parameter, parameterNew, index, showSubIndexZero);
                    else parameters.Insert(index + 1, parameterNew);
                }
                else parameters.Insert(index + 1, parameterNew);
            }
            else parameters.Add(parameterNew);
        }

        private void AddStructuredParameter(List<IParameterEntryBase> parameters, IParameterEntry parameter, IParameterEntry parameterNew, int index, bool showSubIndexZero)
        {
            // The structured entry takes the unique id, index and labels of the sub-index-0
            // parameter it replaces.
            IStructuredParameterEntry structuredParameter = new StructuredParameterEntry(parameter.UniqueId, parameter.Index, parameter.Labels);
            // Inserting after the old entry and then removing it leaves the structured entry
            // exactly in the old entry's slot, so the index order holds.
            if (showSubIndexZero)
            {
                // add parameter with subindex 0 to structured parameter
                structuredParameter.Parameters.Add(parameter);
                // add new subindex to structured parameter
                structuredParameter.Parameters.Add(parameterNew);
            }
            else
            {
                // add only new subindex to structured parameter
                structuredParameter.Parameters.Add(parameterNew);
            }
            // Insert new structured parameter after old parameter
            parameters.Insert(index + 1, structuredParameter);
            // Remove old parameter
            parameters.Remove(parameter);
        }

        private void ReadMinMaxSubIndex(XmlNode parameterNode, out byte minSubIndex, out byte maxSubIndex)
        {
            minSubIndex = ReadChildNodeContent(parameterNode, XmlConstants.ElementMinSubIndex);
            maxSubIndex = ReadChildNodeContent(parameterNode, XmlConstants.ElementMaxSubIndex);
        }

        private IParameterEntry ParameterClone(IParameterEntry parameter, int minSubIndex, byte subIndex)
        {
            var newParameter = parameter.Clone();
            // Suffixes count from the range start: with min 1 and sub-index 3 the clone gets id
            // suffix _2 and label suffix [2].
            newParameter.InitUniqueId($"{parameter.UniqueId}_{subIndex - minSubIndex}");
            newParameter.InitSubIndex(subIndex);
            newParameter.InitLabelSuffix($" [{subIndex - minSubIndex}]");
            return newParameter;
        }

        private byte ReadChildNodeContent(XmlNode xmlNode, string childElementName)
        {
            // A missing child leaves the value at 0, which is why an absent range collapses to
            // sub-index 0 only.
            byte value = 0;
            var childNode = xmlNode.SelectSingleNode(childElementName);
            if (childNode != null) ReadNodeContent(childNode, childElementName, ref value);
            return value;
        }
    }
}
