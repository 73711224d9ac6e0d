/*
 * Holds one name=value INI line and converts the value to the type the caller asks for.
 * GetValue<T> picks a parser by comparing T against a fixed set of types. The integer types accept
 * decimal text or a 0x-prefixed hex value, DateTime uses the current culture, and string returns
 * the raw text. Each parser boxes its result and unboxes it as T, which works because T has just
 * been matched. An unsupported type or unreadable text gives false and the default value.
 */
namespace CommonNetLib.Common.Files.Ini.Elements
{
  using System;
  using System.Globalization;
  using CommonNetLib.Common.Files.Ini.Elements.Base;

  public class Property : Element
  {
    /// <summary>
    /// StartsWith is case-sensitive, so an upper-case 0X prefix is not read as hex and falls
    /// through to the decimal parse.
    /// </summary>
    private const string HexPrefix = "0x";

    public Property(string text)
    {
      SplitText(text, out var name, out var value);
      this.Name = name;
      this.Value = value;
    }

    private string Value { get; }

    public string GetName()
    {
      return Name;
    }

    public bool GetValue<T>(out T value)
    {
      // value starts at default(T), so a failed parse hands back 0, null or DateTime.MinValue.
      value = default;
      bool result;

      // The typeof comparisons are exact, so a nullable such as int? or an enum matches none of
      // them and returns false.
      if (typeof(float) == typeof(T))
      {
        result = this.GetFloatValue(ref value);
      }
      else if (typeof(double) == typeof(T))
      {
        result = this.GetDoubleValue(ref value);
      }
      else if (typeof(ulong) == typeof(T))
      {
        result = this.GetUlongValue(ref value);
      }
      else if (typeof(long) == typeof(T))
      {
        result = this.GetLongValue(ref value);
      }
      else if (typeof(uint) == typeof(T))
      {
        result = this.GetUintValue(ref value);
      }
      else if (typeof(int) == typeof(T))
      {
        result = this.GetIntValue(ref value);
      }
      else if (typeof(ushort) == typeof(T))
      {
        result = this.GetUshortValue(ref value);
      }
      else if (typeof(short) == typeof(T))
      {
        result = this.GetShortValue(ref value);
      }
      else if (typeof(byte) == typeof(T))
      {
        result = this.GetByteValue(ref value);
      }
      else if (typeof(sbyte) == typeof(T))
      {
        result = this.GetSbyteValue(ref value);
      }
      else if (typeof(DateTime) == typeof(T))
      {
        result = this.GetDateValue(ref value);
      }
      else if (typeof(string) == typeof(T))
      {
        result = this.GetStringValue(ref value);
      }
      else
      {
        result = false;
      }
      
      return result;
    }

    private bool GetFloatValue<T>(ref T value)
    {
      var result = false;

      // The file is written the same on every machine, so the decimal separator is always a
      // point, whatever the machine's locale.
      if (float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var tempValue))
      {
        // The box-then-unbox cast succeeds only because T is float here; calling this with any
        // other T would throw.
        value = (T) (object) tempValue;
        result = true;
      }

      return result;
    }

    private bool GetDoubleValue<T>(ref T value)
    {
      var result = false;

      // Like float, this allows a sign, decimal point, exponent and surrounding spaces; a group
      // separator makes the parse fail.
      if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var tempValue))
      {
        value = (T) (object) tempValue;
        result = true;
      }

      return result;
    }

    private bool GetUlongValue<T>(ref T value)
    {
      var result = false;

      // Hex example: 0x1F has its prefix removed, leaving 1F, which HexNumber reads as 31. A value
      // with a leading space, such as ' 0x1F', fails this prefix test and also fails the decimal
      // parse.
      if (Value.StartsWith(HexPrefix))
      {
        if (ulong.TryParse(RemoveHexPrefix(Value), NumberStyles.HexNumber, null, out var tempValue))
        {
          value = (T) (object) tempValue;
          result = true;
        }
      }
      else
      {
        // Decimal text uses NumberStyles.Number with the current culture, so surrounding spaces
        // and the culture's group separators are allowed; 1.0 parses as 1, but 1.5 fails.
        if (ulong.TryParse(Value, NumberStyles.Number, null, out var tempValue))
        {
          value = (T) (object) tempValue;
          result = true;
        }
      }

      return result;
    }

    private bool GetLongValue<T>(ref T value)
    {
      var result = false;

      if (Value.StartsWith(HexPrefix))
      {
        // For signed types, the hex digits are read as a two's complement bit pattern:
        // 0xFFFFFFFFFFFFFFFF gives -1.
        if (long.TryParse(RemoveHexPrefix(Value), NumberStyles.HexNumber, null, out var tempValue))
        {
          value = (T) (object) tempValue;
          result = true;
        }
      }
      else
      {
        if (long.TryParse(Value, NumberStyles.Number, null, out var tempValue))
        {
          value = (T) (object) tempValue;
          result = true;
        }
      }

      return result;
    }

    private bool GetUintValue<T>(ref T value)
    {
      var result = false;

      if (Value.StartsWith(HexPrefix))
      {
        // A hex value wider than 32 bits, such as 0x100000000, fails rather than wrapping.
        if (uint.TryParse(RemoveHexPrefix(Value), NumberStyles.HexNumber, null, out var tempValue))
        {
          value = (T) (object) tempValue;
          result = true;
        }
      }
      else
      {
        if (uint.TryParse(Value, NumberStyles.Number, null, out var tempValue))
        {
          value = (T) (object) tempValue;
          result = true;
        }
      }

      return result;
    }

    private bool GetIntValue<T>(ref T value)
    {
      var result = false;

      if (Value.StartsWith(HexPrefix))
      {
        // Eight hex digits with the top bit set read as negative: 0xFFFFFFFF gives -1.
        if (int.TryParse(RemoveHexPrefix(Value), NumberStyles.HexNumber, null, out var tempValue))
        {
          value = (T) (object) tempValue;
          result = true;
        }
      }
      else
      {
        if (int.TryParse(Value, NumberStyles.Number, null, out var tempValue))
        {
          value = (T) (object) tempValue;
          result = true;
        }
      }

      return result;
    }

    private bool GetUshortValue<T>(ref T value)
    {
      var result = false;

      if (Value.StartsWith(HexPrefix))
      {
        // Example: 0xFFFF gives 65535, while 0x10000 fails because it needs more than 16 bits.
        if (ushort.TryParse(RemoveHexPrefix(Value), NumberStyles.HexNumber, null, out var tempValue))
        {
          value = (T) (object) tempValue;
          result = true;
        }
      }
      else
      {
        // Decimal example: 65535 gives 65535, while -1 and 65536 fail as out of range.
        if (ushort.TryParse(Value, NumberStyles.Number, null, out var tempValue))
        {
          value = (T) (object) tempValue;
          result = true;
        }
      }

      return result;
    }

    private bool GetShortValue<T>(ref T value)
    {
      var result = false;

      if (Value.StartsWith(HexPrefix))
      {
        // 0x8000 reads as -32768, because its four hex digits fill all 16 bits.
        if (short.TryParse(RemoveHexPrefix(Value), NumberStyles.HexNumber, null, out var tempValue))
        {
          value = (T) (object) tempValue;
          result = true;
        }
      }
      else
      {
        if (short.TryParse(Value, NumberStyles.Number, null, out var tempValue))
        {
          value = (T) (object) tempValue;
          result = true;
        }
      }

      return result;
    }

    private bool GetByteValue<T>(ref T value)
    {
      var result = false;

      if (Value.StartsWith(HexPrefix))
      {
        // 0xFF gives 255, while 0x100 fails because it needs more than one byte.
        if (byte.TryParse(RemoveHexPrefix(Value), NumberStyles.HexNumber, null, out var tempValue))
        {
          value = (T) (object) tempValue;
          result = true;
        }
      }
      else
      {
        if (byte.TryParse(Value, NumberStyles.Number, null, out var tempValue))
        {
          value = (T) (object) tempValue;
          result = true;
        }
      }

      return result;
    }

    private bool GetSbyteValue<T>(ref T value)
    {
      var result = false;

      if (Value.StartsWith(HexPrefix))
      {
        // 0x80 gives -128 and 0x7F gives 127.
        if (sbyte.TryParse(RemoveHexPrefix(Value), NumberStyles.HexNumber, null, out var tempValue))
        {
          value = (T) (object) tempValue;
          result = true;
        }
      }
      else
      {
        if (sbyte.TryParse(Value, NumberStyles.Number, null, out var tempValue))
        {
          value = (T) (object) tempValue;
          result = true;
        }
      }

      return result;
    }

    private bool GetDateValue<T>(ref T value)
    {
      var result = false;

      // Parses with the current culture; text it cannot read returns false.
      if (DateTime.TryParse(Value, out var tempValue))
      {
        value = (T) (object) tempValue;
        result = true;
      }

      return result;
    }

    private bool GetStringValue<T>(ref T value)
    {
      // Always succeeds and returns the text after '=' exactly as stored, spaces included.
      value = (T) (object) Value;
      return true;
    }

    private string RemoveHexPrefix(string value)
    {
      var result = value;
      if (value.StartsWith(HexPrefix))
      {
        result = value.Substring(HexPrefix.Length);
      }

      return result;
    }

    private void SplitText(string text, out string name, out string value)
    {
      // Splits at the first '=', so a=b=c gives name a and value b=c. Neither part is trimmed, so
      // a = 1 gives name 'a ' and value ' 1'. The text must contain '='; ElementList builds a
      // Property only from such lines.
      var index = text.IndexOf("=", StringComparison.CurrentCulture);
      name = text.Substring(0, index);
      value = text.Substring(index + 1);
    }
  }
}
