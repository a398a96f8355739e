/*
 * Holds the numeric parts of a PLC address in public fields and turns them into text in ToString,
 * whose layout depends on Area and Kind. UpdateKind maps Kind to a suffix and an element size, and
 * the size is used to state the length in bytes.
 */
#region Using directives

using System;

#endregion

/// <summary>
///  Holds the parts of a PLC address and formats them as text.
/// </summary>
internal sealed class AddressFormatter {
  public Int32 Area;
  public Int32 Kind;
  public Int32 ByteOffset;
  public Int32 Count;
  public Int32 BitIndex;
  public Int32 Number;
  public Int32 Flags;
  public Int32 Sequence;
  public Int32 Identifier;
  public Int32 Extension;
  public Byte[] Data;
  public Int32 Position;
  internal Int32 Tag;

  private String _kindSuffix;
  private Int32 _elementSize;

  /// <summary>
  /// Kinds 2, 3, 7 and 8 use 2-byte elements, kinds 4 to 6 use 4, and every other value, including
  /// 0, uses 1. The chosen suffix and size are kept in fields for ToString.
  /// </summary>
  private String UpdateKind() {
    String suffix;
    switch (Kind) {
      case 2:
      case 3:
        suffix = StringTable.GetString(1156720798);
        _elementSize = 2;
        break;
      case 4:
      case 5:
      case 6:
        suffix = StringTable.GetString(1156711709);
        _elementSize = 4;
        break;
      case 7:
        suffix = StringTable.GetString(1156720881);
        _elementSize = 2;
        break;
      case 8:
        suffix = StringTable.GetString(1156720908);
        _elementSize = 2;
        break;
      default:
        suffix = StringTable.GetString(1156720790);
        _elementSize = 1;
        break;
    }
    _kindSuffix = suffix;
    return _kindSuffix;
  }

  public override String ToString() {
    String text;
    // Area 68 gets a layout that starts with the byte offset. Any other Area is written as the
    // character with that code, followed by a separator.
    if (Area == 68) {
      text = String.Format(StringTable.GetString(1156711684), ByteOffset);
      if (Kind == 0) {
        text = text + StringTable.GetString(1156720878) + Number.ToString();
      }
    }
    else {
      text = ((Char)Area).ToString();
      if (Kind == 0) {
        text = text + StringTable.GetString(1156726158) + Number.ToString();
      }
      text += StringTable.GetString(1156723768);
    }
    // UpdateKind must run before _kindSuffix and _elementSize are read. For example, Kind 4 with
    // Count 3 ends the text with a byte length of 12.
    UpdateKind();
    text += _kindSuffix;
    text += BitIndex.ToString();
    text += StringTable.GetString(1156726027);
    text += Count.ToString();
    text = text + StringTable.GetString(1156711733) + (Count * _elementSize).ToString();
    return text;
  }
}
