/*
 * Reads a recorder buffer XML node into an IBuffer whose six parts are all ID references. Each
 * recognised child element is parsed by a fresh ReferenceParser. Unlike the IO parsers, this class
 * does not derive from XmlParser and reads no attributes of the buffer node itself.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Buffers
{
  using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
  using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Buffers;
  using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
  using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Buffers;
  using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
  using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
  using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Buffers;
  using System.Xml;

  public class BufferParser : IBufferParser
  {
    public IBuffer Parse(XmlNode bufferNode)
    {
      // A reference stays null when its element is absent, and the Buffer constructor then
      // receives null for it.
      IIdReference paramBuf = null;
      IIdReference spRef = null;
      IIdReference pre = null;
      IIdReference nbOfSamp = null;
      IIdReference recSamp = null;
      IIdReference so = null;

      // Children are matched by exact name. A repeated element overwrites the earlier value, so
      // the last occurrence wins, and unknown children are ignored.
      foreach (XmlNode childNode in bufferNode)
      {
        if (childNode.Name == XmlConstants.ElementParameterBuffer)
        {
          paramBuf = this.ParseIdReference(childNode);
        }
        else if (childNode.Name == XmlConstants.ElementSamplingPeriod)
        {
          spRef = this.ParseIdReference(childNode);
        }
        else if (childNode.Name == XmlConstants.ElementPrecedingSamplesRatio)
        {
          pre = this.ParseIdReference(childNode);
        }
        else if (childNode.Name == XmlConstants.ElementMaxNbOfSamples)
        {
          nbOfSamp = this.ParseIdReference(childNode);
        }
        else if (childNode.Name == XmlConstants.ElementNbOfRecordedSamples)
        {
          recSamp = this.ParseIdReference(childNode);
        }
        else if (childNode.Name == XmlConstants.ElementStartOffset)
        {
          so = this.ParseIdReference(childNode);
        }
      }

      // The argument order must match the Buffer constructor: parameter buffer, sampling period,
      // preceding samples ratio, max samples, recorded samples, start offset.
      return new Buffer(paramBuf, spRef, pre, nbOfSamp, recSamp, so);
    }

    private IIdReference ParseIdReference(XmlNode referenceNode)
    {
      IIdReferenceParser parser = this.CreateIdReferenceParser();
      return parser.Parse(referenceNode);
    }

    protected virtual IIdReferenceParser CreateIdReferenceParser()
    {
      return new ReferenceParser();
    }
  }
}
