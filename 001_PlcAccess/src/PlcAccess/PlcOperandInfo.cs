/*
 * Holds the raw fields of one operand and formats them as text. ToString builds a prefix from
 * areaCode and dbNumber and then calls ResolveTypeName, which picks a resource name and element
 * size from dataTypeCode. It then appends the bit index, the byte offset and the offset scaled by
 * the element size.
 */
namespace PlcAccess {
  internal sealed class PlcOperandInfo {
    public int areaCode;
    public int dataTypeCode;
    public int dbNumber;
    public int byteOffset;
    public int bitIndex;
    public int byteIndex;
    public int size;
    public int stride;
    public int alignment;
    public int padding;
    public byte[] rawBytes;
    public int sequence;
    internal int id;
    private string typeName;
    private int elementSize;

    public PlcOperandInfo() {
    }

    /// <summary>
    /// Sets elementSize as a side effect. ToString calls this before it reads typeName or
    /// elementSize, so that order must be kept.
    /// </summary>
    private string ResolveTypeName() {
      string name;
      switch (this.dataTypeCode) {
        case 2:
        case 3:
          name = StringResources.GetString(-1445219423);
          this.elementSize = 2;
          break;
        case 4:
        case 5:
        case 6:
          name = StringResources.GetString(-1445227959);
          this.elementSize = 4;
          break;
        case 7:
          name = StringResources.GetString(-1445219460);
          this.elementSize = 2;
          break;
        case 8:
          name = StringResources.GetString(-1445219533);
          this.elementSize = 2;
          break;
        default:
          name = StringResources.GetString(-1445219431);
          this.elementSize = 1;
          break;
      }

      this.typeName = name;
      return this.typeName;
    }

    public override string ToString() {
      string text;
      // areaCode holds a character code: 'D' selects the form with dbNumber, and any other value
      // is printed as that character.
      if (this.areaCode == 'D') {
        text = string.Format(StringResources.GetString(-1445227952), this.dbNumber);
        if (this.dataTypeCode == 0) {
          text += StringResources.GetString(-1445219439) + this.byteIndex.ToString();
        }
      } else {
        text = ((char)this.areaCode).ToString();
        if (this.dataTypeCode == 0) {
          text += StringResources.GetString(-1445220374) + this.byteIndex.ToString();
        }
        text += StringResources.GetString(-1445224072);
      }

      this.ResolveTypeName();
      text += this.typeName;
      text += this.bitIndex.ToString();
      text += StringResources.GetString(-1445222289);
      text += this.byteOffset.ToString();
      // For example, byteOffset 3 with dataTypeCode 4, 5 or 6 gives 3 * 4 = 12; codes not listed
      // use size 1.
      text += StringResources.GetString(-1445227935) + (this.byteOffset * this.elementSize).ToString();

      return text;
    }
  }
}
