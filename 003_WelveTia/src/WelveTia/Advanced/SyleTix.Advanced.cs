/*
 * Splits and builds packets whose 32-byte trailer follows the payload and starts with a big-endian
 * source kind and index. It also wraps console calls so that width, height and title fall back to
 * defaults, and terminal and encoding setup fail quietly. Parse reads only the first four trailer
 * bytes, so the rest of what Serialize writes is not checked when it is read back. ConsoleHelper
 * keeps no state.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
namespace WelveTia.Advanced
{
  internal sealed class Packet
  {
    private readonly byte[] payload;

    private readonly short index;

    private readonly MachineId.IdSourceKind kind;

    public Packet(byte[] payload, short index, MachineId.IdSourceKind kind)
    {
      this.payload = payload;
      this.index = index;
      this.kind = kind;
    }

    public byte[] GetPayload() => this.payload;

    public short GetIndex() => this.index;

    public MachineId.IdSourceKind GetKind() => this.kind;

    /// <summary>
    /// Requires at least 32 bytes. For example, 42 bytes give a 10-byte payload at offset 0 and a
    /// trailer at offset 10, where bytes 00 03 00 07 mean kind 3 and index 7. A kind that is not
    /// defined in the enum raises NotSupportedException.
    /// </summary>
    public static Packet Parse(byte[] data)
    {
      int payloadLength = data.Length - 32;
      byte[] sourceArray = new byte[payloadLength];
      byte[] destinationArray = new byte[32];
      Array.Copy((Array) data, (Array) sourceArray, payloadLength);
      Array.Copy((Array) data, payloadLength, (Array) destinationArray, 0, 32);
      short sentType = (short) ((int) destinationArray[0] << 8 | (int) destinationArray[1]);
      short messageId = (short) ((int) destinationArray[2] << 8 | (int) destinationArray[3]);
      if (!Enum.IsDefined(typeof (MachineId.IdSourceKind), (object) sentType))
        throw new NotSupportedException(string.Format(StringResolver.GetString(1596900775), (object) sentType));
      return new Packet(sourceArray, messageId, (MachineId.IdSourceKind) sentType);
    }

    public byte[] Serialize()
    {
      byte[] payload = this.GetPayload();
      short index = this.GetIndex();
      short kind = (short) this.GetKind();
      byte[] array = new byte[32];
      array[0] = (byte) ((uint) kind >> 8);
      array[1] = (byte) kind;
      array[2] = (byte) ((uint) index >> 8);
      array[3] = (byte) index;
      // Bytes 4 to 31 cycle through the payload XORed with 0x55; with a 3-byte payload, position 4
      // uses payload[1], position 5 uses payload[2] and position 6 uses payload[0].
      for (int position = 4; position < array.Length; ++position)
        array[position] = (byte) ((uint) payload[position % payload.Length] ^ 85U);
      byte[] destinationArray = new byte[payload.Length + array.Length];
      Array.Copy((Array) payload, (Array) destinationArray, payload.Length);
      Array.Copy((Array) array, 0, (Array) destinationArray, payload.Length, array.Length);
      return destinationArray;
    }
  }

  internal static class ConsoleHelper
  {
    public static int GetWindowWidth()
    {
      try
      {
        return Console.WindowWidth;
      }
      catch (Exception ex) when (global::PlcAccess.ExceptionExtensions.FailFastOnOutOfMemory(ex))
      {
        // Reached only when the exception filter passes; callers then get a fixed width of 80
        // columns.
        return 80;
      }
    }

    public static int GetWindowHeight()
    {
      try
      {
        return Console.WindowHeight;
      }
      catch (Exception ex) when (global::PlcAccess.ExceptionExtensions.FailFastOnOutOfMemory(ex))
      {
        return 25;
      }
    }

    public static void SetupConsole()
    {
      if (MachineId.IsWindows())
      {
        // Virtual-terminal mode is turned off and then on, each step in its own try, so a failure
        // in one does not skip the other.
        try
        {
          AnsiConsole.EnableVirtualTerminal(false);
        }
        catch
        {
        }
        try
        {
          AnsiConsole.EnableVirtualTerminal(true);
        }
        catch
        {
        }
      }
      try
      {
        Console.OutputEncoding = Encoding.UTF8;
        // Interactive Windows input is read as UTF-16, and Console.In is rebuilt over the raw
        // stream with a 64 KB buffer, no encoding detection, and the stream left open. Redirected
        // input and other systems use UTF-8.
        if (!MachineId.IsWindows() || Console.IsInputRedirected)
        {
          Console.InputEncoding = Encoding.UTF8;
        }
        else
        {
          Console.InputEncoding = Encoding.Unicode;
          Console.SetIn((TextReader) new StreamReader(Console.OpenStandardInput(65536), Console.InputEncoding, false, 65536, true));
        }
      }
      catch
      {
      }
    }

    public static string SanitizeText(string text, bool replaceControl, bool flattenWhitespace, bool simplifyPunctuation)
    {
      if (text == null)
        return (string) null;
      StringBuilder stringBuilder = new StringBuilder(text.Length);
      for (int index = 0; index < text.Length; ++index)
      {
        char ch = text[index];
        // Replaces C0 controls other than CR, LF and tab, plus DEL and U+0080 to U+009F, with
        // U+FFFD. This runs first, so CR, LF and tab still reach the whitespace step.
        if (replaceControl && (ch < ' ' && ch != '\r' && ch != '\n' && ch != '\t' || ch == '\u007F' || ch >= '\u0080' && ch < '\u00A0'))
        {
          stringBuilder.Append('�');
        }
        else
        {
          // Each character becomes one space, so "a\r\nb" yields "a  b" with two spaces.
          if (flattenWhitespace && (ch == '\r' || ch == '\n' || ch == '\t'))
          {
            stringBuilder.Append(' ');
            continue;
          }
          if (simplifyPunctuation)
          {
            switch (ch)
            {
              case '®':
                continue;
              case '–':
                stringBuilder.Append('-');
                continue;
              case '…':
                stringBuilder.Append(StringResolver.GetString(1596900816));
                continue;
              case '‘':
              case '’':
                stringBuilder.Append('\'');
                continue;
              default:
                stringBuilder.Append(ch);
                continue;
            }
          }
          else
            stringBuilder.Append(ch);
        }
      }
      return stringBuilder.ToString();
    }

    public static bool TrySetTitle(string title)
    {
      try
      {
        Console.Title = title;
      }
      catch (Exception ex) when (global::PlcAccess.ExceptionExtensions.FailFastOnOutOfMemory(ex))
      {
        // A true result means the assignment did not throw.
        return false;
      }
      return true;
    }
  }
}
