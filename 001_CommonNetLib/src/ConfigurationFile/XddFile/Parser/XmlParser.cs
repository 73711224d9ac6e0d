#region Using Directives

using System;
using System.Globalization;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Parser;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

#endregion

namespace CommonNetLib.ConfigurationFile.XddFile.Parser
{
  /// <summary>
  /// Basic implementation of the <see cref="IXmlParser"/>.  
  /// This Parser implements the basic functionality to parse string properties
  /// of xml elements of the XDD file. 
  /// </summary>
  /// <seealso cref="IXmlParser"/>
  public class XmlParser : IXmlParser
  {
    #region Constants

    /// <summary>
    /// The two hex prefixes are "0x" and "#x". Numbers with either prefix are read as hexadecimal,
    /// and anything else is read as decimal.
    /// </summary>
    const string HexPrefix = "0x";
    const string HexXmlPrefix = "#x";

    #endregion

    #region Implementation of IXmlParser

    /// <summary>
    /// Reads the content of the node.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="nodeName">Name of the node.</param>
    /// <param name="value">The value.</param>
    public void ReadNodeContent<T>
      (XmlNode node, string nodeName, ref T value)
    {
      // The content is null when the node's name is not nodeName. The numeric and date branches
      // then pass null on to the Parse methods.
      string content = ReadNodeContent(node, nodeName);

      // The supported target types are picked by exact type match, so nullable or other types fall
      // through to NotImplementedException.
      if (typeof(float) == typeof(T))
      {
        ParseFloatValue(content, ref value);
      }
      else if (typeof(double) == typeof(T))
      {
        ParseDoubleValue(content, ref value);
      }
      else if (typeof(ulong) == typeof(T))
      {
        ParseUlongValue(content, ref value);
      }
      else if (typeof(long) == typeof(T))
      {
        ParseLongValue(content, ref value);
      }
      else if (typeof(uint) == typeof(T))
      {
        ParseUintValue(content, ref value);
      }
      else if (typeof(int) == typeof(T))
      {
        ParseIntValue(content, ref value);
      }
      else if (typeof(ushort) == typeof(T))
      {
        ParseUshortValue(content, ref value);
      }
      else if (typeof(short) == typeof(T))
      {
        ParseShortValue(content, ref value);
      }
      else if (typeof(byte) == typeof(T))
      {
        ParseByteValue(content, ref value);
      }
      else if (typeof(sbyte) == typeof(T))
      {
        ParseSbyteValue(content, ref value);
      }
      else if (typeof(DateTime) == typeof(T))
      {
        ParseDateValue(content, ref value);
      }
      else if (typeof(string) == typeof(T))
      {
        ParseStringValue(content, ref value);
      }
      else if (typeof(bool) == typeof(T))
      {
        ParseBoolValue(content, ref value);
      }
      else
      {
        throw new NotImplementedException(
          string.Format("Unknown typeof: {0}", typeof(T)));
      }
    }

    /// <summary>
    /// Readers the node attribute value.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="attributeName">Name of the attribute.</param>
    /// <param name="value">The value.</param>
    public void ReadNodeAttributeValue<T>
      (XmlNode node, string attributeName, ref T value)
    {
      string content = ReadNodeAttributeValue(node, attributeName);

      // The attribute overload supports only bool, int, uint and string, which is a smaller set
      // than the node-content overload. A missing attribute gives null content.
      if (typeof(bool) == typeof(T))
      {
        ParseBoolValue(content, ref value);
      }
      else if (typeof(int) == typeof(T))
      {
        ParseIntValue(content, ref value);
      }
      else if (typeof(uint) == typeof(T))
      {
        ParseUintValue(content, ref value);
      }
      else if (typeof(string) == typeof(T))
      {
        ParseStringValue(content, ref value);
      }
      else
      {
        throw new NotImplementedException(
          string.Format("Unknown typeof: {0}", typeof(T)));
      }
    }

    #endregion

    #region Internal helper methods

    /// <summary>
    /// Reads the node unique id.
    /// </summary>
    /// <param name="node">The node.</param>
    protected string ReadNodeUniqueId(
      XmlNode node)
    {
      // This indexer has no null-conditional after it, so a node that has attributes but lacks the
      // unique id one throws NullReferenceException. A node with no attribute collection gives
      // null.
      return node.Attributes?[XmlConstants.AttributeUniqueId].InnerXml;
    }

    /// <summary>
    /// Reads the node name.
    /// </summary>
    /// <param name="node">The node.</param>
    protected string ReadNodeName(
      XmlNode node)
    {
      return node.Attributes?[XmlConstants.AttributeName].InnerXml;
    }

    /// <summary>
    /// Reads the node attribute value.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="attributeName">Name of the attribute.</param>
    protected string ReadNodeAttributeValue(
      XmlNode node, string attributeName)
    {
      // Both a missing attribute collection and a missing attribute give null here.
      return node.Attributes?[attributeName]?.InnerXml;
    }

    /// <summary>
    /// Reads the node content.
    /// </summary>
    /// <param name="node">The sub node.</param>
    /// <param name="nodeName">Name of the node.</param>
    protected string ReadNodeContent(
      XmlNode node, string nodeName)
    {
      string value = null;

      // The name comparison is exact. On a mismatch the method returns null instead of reading the
      // content.
      if (node.Name == nodeName)
      {
        // InnerXml is returned as is, so markup and entity escapes in the node are kept in the
        // result.
        value = node.InnerXml;
      }

      return value;
    }

    #endregion

    #region Parse values

    /// <summary>
    /// Parses the float value.
    /// </summary>
    /// <param name="content">The content.</param>
    /// <param name="value">The value.</param>
    private void ParseFloatValue<T>
      (string content, ref T value)
    {
      // The parse runs only when value is non-null. For value types this check is always true, so
      // an invalid or null content throws.
      if (value != null)
      {
        value = (T)(object)float.Parse(content, NumberStyles.Float,
          CultureInfo.InvariantCulture);
      }
    }

    /// <summary>
    /// Parses the Double value.
    /// </summary>
    /// <param name="content">The content.</param>
    /// <param name="value">The value.</param>
    private void ParseDoubleValue<T>
      (string content, ref T value)
    {
      if (value != null)
      {
        // Thousands separators and surrounding whitespace are not allowed here, unlike the float
        // path, which uses NumberStyles.Float. For example, "1.5e3" gives 1500, and " 1.5" fails.
        value = (T)(object)double.Parse(content,
          NumberStyles.AllowLeadingSign
          | NumberStyles.AllowDecimalPoint
          | NumberStyles.AllowExponent,
          CultureInfo.InvariantCulture);
      }
    }

    /// <summary>
    /// Parses the ulong value.
    /// </summary>
    /// <param name="content">The content.</param>
    /// <param name="value">The value.</param>
    private void ParseUlongValue<T>
      (string content, ref T value)
    {
      if (value != null)
      {
        // StartsWith is culture-sensitive and has no ordinal option. The prefix has to be lower
        // case, so "0X1F" goes to the decimal branch and fails there.
        if (content.StartsWith(HexPrefix))
        {
          // HexNumber allows no sign, so "0x-1" fails. For example, "0x1F" gives 31.
          value = (T)(object)ulong.Parse(
            RemoveHexPrefix(content), NumberStyles.HexNumber);
        }
        else if (content.StartsWith(HexXmlPrefix))
        {
          value = (T)(object)ulong.Parse(
            RemoveHexXmlPrefix(content), NumberStyles.HexNumber);
        }
        else
        {
          // NumberStyles.Number uses the current culture and allows thousands separators and a
          // decimal point. A value like "1,000" can parse differently depending on the machine
          // culture.
          value = (T)(object)ulong.Parse(content, NumberStyles.Number);
        }
      }
    }

    /// <summary>
    /// Parses the long value.
    /// </summary>
    /// <param name="content">The content.</param>
    /// <param name="value">The value.</param>
    private void ParseLongValue<T>
      (string content, ref T value)
    {
      if (value != null)
      {
        if (content.StartsWith(HexPrefix))
        {
          value = (T)(object)long.Parse(
            RemoveHexPrefix(content), NumberStyles.HexNumber);
        }
        else if (content.StartsWith(HexXmlPrefix))
        {
          value = (T)(object)long.Parse(
            RemoveHexXmlPrefix(content), NumberStyles.HexNumber);
        }
        else
        {
          value = (T)(object)long.Parse(content, NumberStyles.Number);
        }
      }
    }

    /// <summary>
    /// Parses the uint value.
    /// </summary>
    /// <param name="content">The content.</param>
    /// <param name="value">The value.</param>
    private void ParseUintValue<T>
      (string content, ref T value)
    {
      if ((value != null) && (content != null))
      {
        if (content.StartsWith(HexPrefix))
        {
          value = (T)(object)uint.Parse(
            RemoveHexPrefix(content), NumberStyles.HexNumber);
        }
        else if (content.StartsWith(HexXmlPrefix))
        {
          value = (T)(object)uint.Parse(
            RemoveHexXmlPrefix(content), NumberStyles.HexNumber);
        }
        else
        {
          value = (T)(object)uint.Parse(content, NumberStyles.Number);
        }
      }
    }

    /// <summary>
    /// Parses the int value.
    /// </summary>
    /// <param name="content">The content.</param>
    /// <param name="value">The value.</param>
    private void ParseIntValue<T>
      (string content, ref T value)
    {
      if ((value != null) && (content != null))
      {
        if (content.StartsWith(HexPrefix))
        {
          // The hex parse of a signed type reads the bits as two's complement. For example,
          // "0xFFFFFFFF" gives -1 for int, and "#xFF" gives -1 for sbyte.
          value = (T)(object)int.Parse(
            RemoveHexPrefix(content), NumberStyles.HexNumber);
        }
        else if (content.StartsWith(HexXmlPrefix))
        {
          value = (T)(object)int.Parse(
            RemoveHexXmlPrefix(content), NumberStyles.HexNumber);
        }
        else
        {
          value = (T)(object)int.Parse(content, NumberStyles.Number);
        }
      }
    }

    /// <summary>
    /// Parses the ushort value.
    /// </summary>
    /// <param name="content">The content.</param>
    /// <param name="value">The value.</param>
    private void ParseUshortValue<T>
      (string content, ref T value)
    {
      if (value != null)
      {
        if (content.StartsWith(HexPrefix))
        {
          value = (T)(object)ushort.Parse(
            RemoveHexPrefix(content), NumberStyles.HexNumber);
        }
        else if (content.StartsWith(HexXmlPrefix))
        {
          value = (T)(object)ushort.Parse(
            RemoveHexXmlPrefix(content), NumberStyles.HexNumber);
        }
        else
        {
          value = (T)(object)ushort.Parse(content, NumberStyles.Number);
        }
      }
    }

    /// <summary>
    /// Parses the short value.
    /// </summary>
    /// <param name="content">The content.</param>
    /// <param name="value">The value.</param>
    private void ParseShortValue<T>
      (string content, ref T value)
    {
      if (value != null)
      {
        if (content.StartsWith(HexPrefix))
        {
          value = (T)(object)short.Parse(
            RemoveHexPrefix(content), NumberStyles.HexNumber);
        }
        else if (content.StartsWith(HexXmlPrefix))
        {
          value = (T)(object)short.Parse(
            RemoveHexXmlPrefix(content), NumberStyles.HexNumber);
        }
        else
        {
          value = (T)(object)short.Parse(content, NumberStyles.Number);
        }
      }
    }

    /// <summary>
    /// Parses the byte value.
    /// </summary>
    /// <param name="content">The content.</param>
    /// <param name="value">The value.</param>
    private void ParseByteValue<T>
      (string content, ref T value)
    {
      if (value != null)
      {
        if (content.StartsWith(HexPrefix))
        {
          value = (T)(object)byte.Parse(
            RemoveHexPrefix(content), NumberStyles.HexNumber);
        }
        else if (content.StartsWith(HexXmlPrefix))
        {
          value = (T)(object)byte.Parse(
            RemoveHexXmlPrefix(content), NumberStyles.HexNumber);
        }
        else
        {
          value = (T)(object)byte.Parse(content, NumberStyles.Number);
        }
      }
    }

    /// <summary>
    /// Parses the sbyte value.
    /// </summary>
    /// <param name="content">The content.</param>
    /// <param name="value">The value.</param>
    private void ParseSbyteValue<T>
      (string content, ref T value)
    {
      if (value != null)
      {
        if (content.StartsWith(HexPrefix))
        {
          value = (T)(object)sbyte.Parse(
            RemoveHexPrefix(content), NumberStyles.HexNumber);
        }
        else if (content.StartsWith(HexXmlPrefix))
        {
          value = (T)(object)sbyte.Parse(
            RemoveHexXmlPrefix(content), NumberStyles.HexNumber);
        }
        else
        {
          value = (T)(object)sbyte.Parse(content, NumberStyles.Number);
        }
      }
    }

    /// <summary>
    /// Parses the date value.
    /// </summary>
    /// <param name="content">The content.</param>
    /// <param name="value">The value.</param>
    private void ParseDateValue<T>
      (string content, ref T value)
    {
      if (value != null)
      {
        // DateTime.Parse uses the current culture, unlike the float and double paths, which use
        // the invariant culture.
        value = (T)(object)DateTime.Parse(content);
      }
    }

    /// <summary>
    /// Parses the string value.
    /// </summary>
    /// <param name="content">The content.</param>
    /// <param name="value">The value.</param>
    private void ParseStringValue<T>
      (string content, ref T value)
    {
      // This check differs from the numeric parsers: null content is handled.
      // For null content, the result becomes an empty string.
      if (content != null)
      {
        value = (T)(object)content;
      }
      else
      {
        value = (T)(object)string.Empty;
      }
    }

    /// <summary>
    /// Parses the bool value.
    /// </summary>
    /// <param name="content">The content.</param>
    /// <param name="value">The value.</param>
    private void ParseBoolValue<T>
      (string content, ref T value)
    {
      // bool.Parse accepts only "True" or "False", with any case and surrounding whitespace.
      // XML-style "1" and "0" are also accepted. Null content gives false.
      if ((content != null) && (value != null))
      {
        string trimmed = content.Trim();
        value = (T)(object)(trimmed == "1" || (trimmed != "0" && bool.Parse(content)));
      }
      else
      {
        value = (T)(object)false;
      }
    }

    #endregion

    #region Helper

    /// <summary>
    /// Removes the hex prefix.
    /// </summary>
    /// <param name="value">The value.</param>
    string RemoveHexPrefix(string value)
    {
      string content = value;

      // The prefix is stripped only when it is present, so calling this on unprefixed text returns
      // the text unchanged.
      if (value.StartsWith(HexPrefix))
      {
        content = value.Substring(HexPrefix.Length);
      }

      return content;
    }

    /// <summary>
    /// Removes the hexXml prefix.
    /// </summary>
    /// <param name="value">The value.</param>
    string RemoveHexXmlPrefix(string value)
    {
      string content = value;

      if (value.StartsWith(HexXmlPrefix))
      {
        content = value.Substring(HexXmlPrefix.Length);
      }

      return content;
    }

    #endregion
  }
}
