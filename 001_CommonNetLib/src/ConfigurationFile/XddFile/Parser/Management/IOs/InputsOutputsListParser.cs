/*
 * Turns an inputs-outputs list XML node into an IInputsOutputsList by parsing each matching child
 * with a new InputsOutputsParser and keeping the results in document order.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.IOs
{
  using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs;
  using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
  using CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs;
  using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs;
  using System.Collections.Generic;
  using System.Xml;

  public class InputsOutputsListParser : XmlParser, IInputsOutputsListParser
  {
    public IInputsOutputsList Parse(XmlNode inputsOutputsListNode)
    {
      List<IInputsOutputs> inputsOutputsList = new List<IInputsOutputs>();

      // Only direct children are visited, and children with any other name are skipped, so a node
      // with no matching children yields an empty list.
      foreach (XmlNode childNode in inputsOutputsListNode)
      {
        if (childNode.Name == XmlConstants.ElementInputsOutputs)
        {
          IInputsOutputs inputsOutputs = this.ParseInputsOutputs(childNode);
          inputsOutputsList.Add(inputsOutputs);
        }
      }

      return new InputsOutputsList(inputsOutputsList);
    }

    private IInputsOutputs ParseInputsOutputs(XmlNode inputsOutputsNode)
    {
      IInputsOutputsParser parser = this.CreateInputsOutputsParser();
      return parser.Parse(inputsOutputsNode);
    }

    protected virtual IInputsOutputsParser CreateInputsOutputsParser()
    {
      return new InputsOutputsParser();
    }
  }
}
