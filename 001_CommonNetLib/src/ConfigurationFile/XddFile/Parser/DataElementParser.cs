#region Using Directives

using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.UserMessages;
using CommonNetLib.ConfigurationFile.Interfaces.Parser;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO.Function;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.UserMessages;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.IOs.IO.Function;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.User;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Flags;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.UserMessages;

#endregion

namespace CommonNetLib.ConfigurationFile.XddFile.Parser
{
  /// <summary>
  /// Concrete implementation of the <see cref="XmlParser"/>. This <see cref="XmlParser"/> 
  /// implements the functionality to parse the specific XmlDataElements of the XDD file.
  /// </summary>
  public class DataElementParser : XmlParser
  {
    #region Implementation of XmlConstructParser

    #region Data related

    /// <summary>
    /// Parses the value.
    /// </summary>
    /// <param name="valueNode">The value node.</param>
    protected IValue ParseValue(
      XmlNode valueNode)
    {
      // Each call creates a new parser through the matching virtual factory, so a subclass can
      // swap in a different parser. No parser instance is cached or shared between calls.
      return CreateValueParser().Parse(valueNode);
    }

    /// <summary>
    /// Parses the value range.
    /// </summary>
    /// <param name="valueRangeNode">The value range node.</param>
    protected IValueRange ParseValueRange(
      XmlNode valueRangeNode)
    {
      // A fresh value range parser is built on every call, so nothing read from one range node
      // carries over to the next.
      return CreateValueRangeParser().Parse(valueRangeNode);
    }

    /// <summary>
    /// Parses the conditional support.
    /// </summary>
    /// <param name="conditionalSupportNode">The conditional support node.</param>
    protected IConditionalSupport ParseConditionalSupport(
      XmlNode conditionalSupportNode)
    {
      return CreateConditionalSupportParser().Parse(conditionalSupportNode);
    }

    /// <summary>
    /// Parses the user level reference.
    /// </summary>
    /// <param name="userLevelReferenceNode">The user level reference node.</param>
    protected IDataElementReference ParseUserLevelReference(
      XmlNode userLevelReferenceNode)
    {
      // User level, enumeration entry, value configuration set and the other reference parsers all
      // return IDataElementReference. Which concrete parser gets called depends only on the
      // factory method used.
      return CreateUserLevelReferenceParser().Parse(userLevelReferenceNode);
    }

    /// <summary>
    /// Parses the enumeration entry reference.
    /// </summary>
    /// <param name="referenceNode">The reference node.</param>
    protected IDataElementReference ParseEnumerationEntryReference(
      XmlNode referenceNode)
    {
      return CreateEnumerationEntryReferenceParser().Parse(referenceNode);
    }

    /// <summary>
    /// Parses the value configuration set reference.
    /// </summary>
    /// <param name="referenceNode">The reference node.</param>
    protected IDataElementReference ParseValueConfigurationSetReference(
      XmlNode referenceNode)
    {
      return CreateValueConfigurationSetReferenceParser().Parse(referenceNode);
    }

    /// <summary>
    /// Parses the conditional support reference.
    /// </summary>
    /// <param name="conditionalSupportReferenceNode">The conditional support reference node.</param>
    protected IDataElementReference ParseConditionalSupportReference(
      XmlNode conditionalSupportReferenceNode)
    {
      return CreateConditionalSupportReferenceParser().Parse(conditionalSupportReferenceNode);
    }

    /// <summary>
    /// Parses the parameter.
    /// </summary>
    /// <param name="valueTypeNode">The value type node.</param>
    protected IParameterValue ParseParameterValue(
      XmlNode valueTypeNode)
    {
      // The node is handed to the value type parser and the result is returned as IParameterValue.
      // Nothing is checked in this method.
      return CreateValueTypeParser().Parse(valueTypeNode);
    }

    /// <summary>
    /// Parses the parameter reference.
    /// </summary>
    /// <param name="parameterReferenceNode">The parameter reference node.</param>
    protected IDataElementReference ParseParameterReference(
      XmlNode parameterReferenceNode)
    {
      return CreateParameterReferenceParser().Parse(parameterReferenceNode);
    }

    /// <summary>
    /// Parses the structure variable reference.
    /// </summary>
    /// <param name="structureVariableReferenceNode">The structure variable reference node.</param>
    protected IDataElementReference ParseStructureVariableReference(
      XmlNode structureVariableReferenceNode)
    {
      return CreateStructureVariableReferenceParser().Parse(structureVariableReferenceNode);
    }

    /// <summary>
    /// Parses the math function.
    /// </summary>
    /// <param name="mathFunctionNode">The math function node.</param>
    protected IMathFunction ParseMathFunction(
      XmlNode mathFunctionNode)
    {
      return CreateMathFunctionParser().Parse(mathFunctionNode);
    }

    /// <summary>
    /// Parses the user message.
    /// </summary>
    /// <param name="userMessageNode">The user message node.</param>
    protected IUserMessage ParseUserMessage(
      XmlNode userMessageNode)
    {
      return CreateUserMessageParser().Parse(userMessageNode);
    }

    /// <summary>
    /// Parses the label.
    /// </summary>
    /// <param name="labelNode">The label node.</param>
    protected ILabel ParseLabel(
      XmlNode labelNode)
    {
      // The label and the description share one LabelParser type but call different methods on it.
      // Each call still builds its own LabelParser instance.
      return CreateLabelParser().ParseLabel(labelNode);
    }

    /// <summary>
    /// Parses the data type reference.
    /// </summary>
    /// <param name="dataTypeReferenceNode">The data type reference node.</param>
    protected IDataElementReference ParseDataTypeReference(
      XmlNode dataTypeReferenceNode)
    {
      return CreateDataTypeReferenceParser().Parse(dataTypeReferenceNode);
    }

    /// <summary>
    /// Parses the parameter flags reference.
    /// </summary>
    /// <param name="flagsReferenceNode">The flags reference node.</param>
    protected IDataElementReference ParseParameterFlagsReference(
      XmlNode flagsReferenceNode)
    {
      return CreateParameterFlagsReferenceParser().Parse(flagsReferenceNode);
    }

    /// <summary>
    /// Parses the allowed values reference.
    /// </summary>
    /// <param name="allowedValuesReferenceNode">The allowed values reference node.</param>
    protected IDataElementReference ParseAllowedValuesReference(
      XmlNode allowedValuesReferenceNode)
    {
      return CreateAllowedValuesReferenceParser().Parse(allowedValuesReferenceNode);
    }

    /// <summary>
    /// Parses the description.
    /// </summary>
    /// <param name="descriptionNode">The description node.</param>
    protected ILabel ParseDescription(
        XmlNode descriptionNode)
    {
      // ParseDescription is the same as ParseLabel except that it calls ParseDescription on the
      // label parser.
      return CreateLabelParser().ParseDescription(descriptionNode);
    }

    /// <summary>
    /// Parses the data type.
    /// </summary>
    /// <param name="dataTypeNode">The data type node.</param>
    protected IDataType ParseDataType(
      XmlNode dataTypeNode)
    {
      return CreateDataTypeParser().Parse(dataTypeNode);
    }

    /// <summary>
    /// Parses the default value.
    /// </summary>
    /// <param name="defaultValueNode">The default value node.</param>
    protected IDefaultValue ParseDefaultValue(
      XmlNode defaultValueNode)
    {
      return CreateDefaultValueParser().Parse(defaultValueNode);
    }

    /// <summary>
    /// Parses the unit.
    /// </summary>
    /// <param name="unitNode">The unit node.</param>
    protected IUnit ParseUnit(
      XmlNode unitNode)
    {
      return CreateUnitParser().Parse(unitNode);
    }

    /// <summary>
    /// Parses the unit reference.
    /// </summary>
    /// <param name="unitReferenceNode">The unit reference node.</param>
    protected IDataElementReference ParseUnitReference(
      XmlNode unitReferenceNode)
    {
      return CreateUnitReferenceParser().Parse(unitReferenceNode);
    }

    /// <summary>
    /// Parses the physical quantity reference.
    /// </summary>
    /// <param name="physicalQuantityReferenceNode">The physical quantity reference node.</param>
    protected IDataElementReference ParsePhysicalQuantityReference(
      XmlNode physicalQuantityReferenceNode)
    {
      // The factory name says unit physical quantity, while the parser it creates is
      // PhysicalQuantityReferenceParser.
      return CreateUnitPhysicalQuantityReferenceParser().Parse(physicalQuantityReferenceNode);
    }

    /// <summary>
    /// Parses the allowed values.
    /// </summary>
    /// <param name="allowedValuesNode">The allowed values node.</param>
    protected IAllowedValues ParseAllowedValues(
      XmlNode allowedValuesNode)
    {
      return CreateAllowedValuesParser().Parse(allowedValuesNode);
    }

    /// <summary>
    /// Parses the user levels.
    /// </summary>
    /// <param name="userLevelsNode">The user levels node.</param>
    protected IUserLevels ParseUserLevels(
      XmlNode userLevelsNode)
    {
      return CreateUserLevelsParser().Parse(userLevelsNode);
    }

    /// <summary>
    /// Parses the display format.
    /// </summary>
    /// <param name="displayFormatNode">The display format node.</param>
    protected DisplayFormat ParseDisplayFormat(
        XmlNode displayFormatNode)
    {
      // No sub-parser is used here. The element text is read directly, but only when the node name
      // is ElementDisplayFormat; any other name gives null content, and that maps to Undefined.
      return ConvertDisplayFormat(ReadNodeContent(displayFormatNode, XmlConstants.ElementDisplayFormat));
    }

    /// <summary>
    /// Parses the spinner mode.
    /// </summary>
    /// <param name="spinnerModeNode">The spinner mode node.</param>
    protected ISpinnerMode ParseSpinnerMode(
        XmlNode spinnerModeNode)
    {
      return CreateSpinnerModeParser().Parse(spinnerModeNode);
    }

    /// <summary>
    /// Parses the parameter.
    /// </summary>
    /// <param name="parameterNode">The parameter node.</param>
    protected IParameterEntry ParseParameter(
        XmlNode parameterNode)
    {
      // Plain parameters and structured parameters go to separate parsers with separate return
      // types.
      return CreateParameterParser().Parse(parameterNode);
    }

    /// <summary>
    /// Parses the structured parameter.
    /// </summary>
    /// <param name="structuredParameterNode">The structured parameter node.</param>
    protected IStructuredParameterEntry ParseStructuredParameter(
        XmlNode structuredParameterNode)
    {
      return CreateStructuredParameterParser().Parse(structuredParameterNode);
    }

    /// <summary>
    /// Parses the parameter range.
    /// </summary>
    /// <param name="parameterRangeNode">The parameter range node.</param>
    protected IParameterRange ParseParameterRange(
        XmlNode parameterRangeNode)
    {
      return CreateParameterRangeParser().Parse(parameterRangeNode);
    }

    /// <summary>
    /// Parses the condition.
    /// </summary>
    /// <param name="conditionNode">The condition node.</param>
    protected ICondition ParseCondition(
        XmlNode conditionNode)
    {
      return CreateConditionParser().Parse(conditionNode);
    }

    /// <summary>
    /// Parses the parameter value configuration.
    /// </summary>
    /// <param name="valueConfigurationNode">The value configuration node.</param>
    protected IValueConfiguration ParseParameterValueConfiguration(
      XmlNode valueConfigurationNode)
    {
      return CreateParameterValueConfigurationParser().Parse(valueConfigurationNode);
    }

    /// <summary>
    /// Parses the functionality selection.
    /// </summary>
    /// <param name="functionalitySelectionNode">The functionality selection node.</param>
    protected IFunctionalitySelection ParseFunctionalitySelection(
      XmlNode functionalitySelectionNode)
    {
      return CreateFunctionalitySelectionParser().Parse(functionalitySelectionNode);
    }

    #endregion

    #region Create parser (available for mock instances)

    /// <summary>
    /// Creates the value parser.
    /// </summary>
    protected virtual IValueParser CreateValueParser()
    {
      // The factory methods are virtual and protected so that a subclass, such as a test double,
      // can return mock parsers. The base class always returns a new concrete instance.
      return new ValueParser();
    }

    /// <summary>
    /// Creates the value range parser.
    /// </summary>
    protected virtual IValueRangeParser CreateValueRangeParser()
    {
      return new ValueRangeParser();
    }

    /// <summary>
    /// Creates the conditional support parser.
    /// </summary>
    protected virtual IConditionalSupportParser CreateConditionalSupportParser()
    {
      return new ConditionalSupportParser();
    }

    /// <summary>
    /// Creates the conditional support reference parser.
    /// </summary>
    protected virtual IDataElementReferenceParser CreateConditionalSupportReferenceParser()
    {
      return new ConditionalSupportReferenceParser();
    }

    /// <summary>
    /// Creates the value configuration set reference parser.
    /// </summary>
    protected virtual IDataElementReferenceParser CreateValueConfigurationSetReferenceParser()
    {
      return new ValueConfigurationSetReferenceParser();
    }

    /// <summary>
    /// Creates the user level reference parser.
    /// </summary>
    protected virtual IDataElementReferenceParser CreateUserLevelReferenceParser()
    {
      return new UserLevelReferenceParser();
    }

    /// <summary>
    /// Creates the value type parser.
    /// </summary>
    protected virtual IValueTypeParser CreateValueTypeParser()
    {
      return new ValueTypeParser();
    }

    /// <summary>
    /// Creates the enumeration entry reference parser.
    /// </summary>
    protected virtual IDataElementReferenceParser CreateEnumerationEntryReferenceParser()
    {
      return new EnumerationEntryReferenceParser();
    }

    /// <summary>
    /// Creates the parameter reference parser.
    /// </summary>
    protected virtual IDataElementReferenceParser CreateParameterReferenceParser()
    {
      return new ParameterReferenceParser();
    }

    /// <summary>
    /// Creates the structure variable reference parser.
    /// </summary>
    protected virtual IDataElementReferenceParser CreateStructureVariableReferenceParser()
    {
      return new StructureVariableReferenceParser();
    }

    /// <summary>
    /// Creates the math function parser.
    /// </summary>
    protected virtual IMathFunctionParser CreateMathFunctionParser()
    {
      return new MathFunctionParser();
    }

    /// <summary>
    /// Creates the user message parser.
    /// </summary>
    protected virtual IUserMessageParser CreateUserMessageParser()
    {
      return new UserMessageParser();
    }

    /// <summary>
    /// Creates the data type reference parser.
    /// </summary>
    protected virtual IDataElementReferenceParser CreateDataTypeReferenceParser()
    {
      return new DataTypeReferenceParser();
    }

    /// <summary>
    /// Creates the parameter flags reference parser.
    /// </summary>
    protected virtual IDataElementReferenceParser CreateParameterFlagsReferenceParser()
    {
      // The method is named for parameter flags, but the parser it returns is
      // FlagsReferenceParser.
      return new FlagsReferenceParser();
    }

    /// <summary>
    /// Creates the allowed values reference parser.
    /// </summary>
    protected virtual IDataElementReferenceParser CreateAllowedValuesReferenceParser()
    {
      return new AllowedValuesReferenceParser();
    }

    /// <summary>
    /// Creates the label parser.
    /// </summary>
    protected virtual ILabelParser CreateLabelParser()
    {
      return new LabelParser();
    }

    /// <summary>
    /// Creates the data type parser.
    /// </summary>
    protected virtual IDataTypeParser CreateDataTypeParser()
    {
      return new DataTypeParser();
    }

    /// <summary>
    /// Creates the default value parser.
    /// </summary>
    protected virtual IDefaultValueParser CreateDefaultValueParser()
    {
      return new DefaultValueParser();
    }

    /// <summary>
    /// Creates the unit parser.
    /// </summary>
    protected virtual IUnitParser CreateUnitParser()
    {
      return new UnitParser();
    }

    /// <summary>
    /// Creates the unit reference parser.
    /// </summary>
    protected virtual IDataElementReferenceParser CreateUnitReferenceParser()
    {
      return new UnitReferenceParser();
    }

    /// <summary>
    /// Creates the unit physical quantity reference parser.
    /// </summary>
    protected virtual IDataElementReferenceParser CreateUnitPhysicalQuantityReferenceParser()
    {
      return new PhysicalQuantityReferenceParser();
    }

    /// <summary>
    /// Creates the allowed values parser.
    /// </summary>
    protected virtual IAllowedValuesParser CreateAllowedValuesParser()
    {
      return new AllowedValuesParser();
    }

    /// <summary>
    /// Creates the user levels parser.
    /// </summary>
    protected virtual IUserLevelsParser CreateUserLevelsParser()
    {
      return new UserLevelsParser();
    }

    /// <summary>
    /// Creates the spinner mode parser.
    /// </summary>
    protected virtual ISpinnerModeParser CreateSpinnerModeParser()
    {
      return new SpinnerModeParser();
    }

    /// <summary>
    /// Creates the parameter parser.
    /// </summary>
    protected virtual IParameterParser CreateParameterParser()
    {
      return new ParameterParser();
    }

    /// <summary>
    /// Creates the structured parameter parser.
    /// </summary>
    protected virtual IStructuredParameterParser CreateStructuredParameterParser()
    {
      return new StructuredParameterParser();
    }

    /// <summary>
    /// Creates the parameter range parser.
    /// </summary>
    protected virtual IParameterRangeParser CreateParameterRangeParser()
    {
      return new ParameterRangeParser();
    }

    /// <summary>
    /// Creates the condition parser.
    /// </summary>
    protected virtual IConditionParser CreateConditionParser()
    {
      return new ConditionParser();
    }

    /// <summary>
    /// Creates the parameter value configuration parser.
    /// </summary>
    protected virtual IValueConfigurationParser CreateParameterValueConfigurationParser()
    {
      // The method is named for parameter value configuration, but the parser it returns is
      // ValueConfigurationParser.
      return new ValueConfigurationParser();
    }

    /// <summary>
    /// Creates the functionality selection parser.
    /// </summary>
    protected virtual IFunctionalitySelectionParser CreateFunctionalitySelectionParser()
    {
      return new FunctionalitySelectionParser();
    }

    #endregion

    #endregion

    #region Helper

    /// <summary>
    /// Converts the display format.
    /// </summary>
    /// <param name="content">The content.</param>
    static DisplayFormat ConvertDisplayFormat(string content)
    {
      // The match is exact and case-sensitive. For example, "hex" maps to Hex, while "HEX", " hex"
      // or null all map to Undefined, and no exception is thrown.
      switch (content)
      {
        case "hex":
          return DisplayFormat.Hex;
        case "dec":
          return DisplayFormat.Dec;
        default:
          return DisplayFormat.Undefined;
      }
    }

    #endregion
  }
}
