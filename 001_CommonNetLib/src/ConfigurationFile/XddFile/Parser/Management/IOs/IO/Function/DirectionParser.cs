using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs.IO.Function;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.IOs.IO.Function
{
  /// <summary>
  /// Class for parsing the direction in the XDD format.
  /// </summary>
  public class DirectionParser : DataElementParser, IDirectionParser
  {
    #region Methods (3)
    // Public Methods (1) 
    /// <summary>
    /// Parses the defined node and returns the direction.
    /// </summary>
    /// <param name="directionNode">The parent node of the direction.</param>
    /// <returns>The read direction.</returns>
    public IDirection Parse(XmlNode directionNode)
    {
      // Any of the four parts stays null if its element is absent, and Direction receives those
      // nulls as they are.
      IDataElementReference parameterReference = null;
      IDataElementReference structureVariableReference = null;
      IInputOutputDirection inputDirection = null;
      IInputOutputDirection outputDirection = null;
      foreach (XmlNode node in directionNode)
      {
        if (node.Name == XmlConstants.ElementParamIdRef)
        {
          parameterReference = ParseParameterReference(node);
        }
        else if (node.Name == XmlConstants.ElementVarDeclarationIdRef)
        {
          structureVariableReference = ParseStructureVariableReference(node);
        }
        else if (node.Name == XmlConstants.ElementInputDirection)
        {
          // Input and output directions use the same parser; only the element name decides which
          // slot the result fills.
          inputDirection = ParseInputOutputDirection(node);
        }
        else if (node.Name == XmlConstants.ElementOutputDirection)
        {
          // A second output direction element would overwrite the first one.
          outputDirection = ParseInputOutputDirection(node);
        }
      }
      Direction direction = 
        new Direction(parameterReference, structureVariableReference, inputDirection, outputDirection);
      return direction;
    }
    // Private Methods (1) 
    /// <summary>
    /// Parses the input output direction.
    /// </summary>
    /// <param name="inputOutputDirectionNode">
    /// The parent node of the input output direction.
    /// </param>
    /// <returns>The read input output direction.</returns>
    private IInputOutputDirection ParseInputOutputDirection(XmlNode inputOutputDirectionNode)
    {
      // A new parser is created per direction node through the overridable factory.
      IInputOutputDirectionParser inputOutputDirectionParser = CreateInputOutputDirectionParser();
      IInputOutputDirection inputOutputDirection =
        inputOutputDirectionParser.Parse(inputOutputDirectionNode);
      return inputOutputDirection;
    }
    // Protected Methods (1) 
    /// <summary>
    /// Creates a parser for input output directions.
    /// </summary>
    /// <returns>A concrete parser for input output directions.</returns>
    protected virtual IInputOutputDirectionParser CreateInputOutputDirectionParser()
    {
      // This is the default implementation; a subclass can override it to supply another parser.
      IInputOutputDirectionParser inputOutputDirection = new InputOutputDirectionParser();
      return inputOutputDirection;
    }
    #endregion Methods
  }
}
