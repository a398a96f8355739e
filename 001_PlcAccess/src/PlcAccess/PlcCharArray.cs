/*
 * Holds a fixed-length char array in the process image and moves it between the PLC and a local
 * buffer. The constructors derive the array type either from an address and a length or from the
 * length of the initial value, then hand type, name and value to the PlcArray base. Device reads
 * and writes copy into the existing Value array instead of replacing it, so the buffer instance
 * stays the same. CreateElement builds the per-index char variables, and CreateRelocated builds a
 * copy at another address.
 */
using System;
using System.Linq;
using System.Text;
using WelveTia.Advanced;

namespace PlcAccess {
  /// <summary>
  /// Der <see cref="PlcCharArray"/> hält den Wert eines Zeichenarrays innerhalb des Prozessabbildes.
  /// </summary>
  internal sealed class PlcCharArray : PlcArray<char, PlcCharVariable> {
    /// <summary>
    /// Initialisiert eine Variable des Typs <see cref="PlcCharArray"/>.
    /// </summary>
    /// <param name="type">Die dem Datenelement zugrundeliegende Typdefinition.</param>
    public PlcCharArray(PlcCharArrayType type)
      : base(type, Array.Empty<char>()) {
    }

    /// <summary>
    /// Initialisiert eine Variable des Typs <see cref="PlcCharArray"/>.
    /// </summary>
    /// <param name="address">Die Einstiegsadresse des Datenelements.</param>
    /// <param name="length">Die Reservierungslänge des Datenelements.</param>
    public PlcCharArray(PlcTarget address, int length)
      : this(PlcCharArrayType.Of(address, length)) {
    }

    /// <summary>
    /// Initialisiert eine Variable des Typs <see cref="PlcCharArray"/>.
    /// </summary>
    /// <param name="address">Die Einstiegsadresse des Datenelements.</param>
    /// <param name="initialValue">Der Wert, mit dem das Prozessabbildelement initialisiert werden soll.</param>
    public PlcCharArray(PlcTarget address, params char[] initialValue)
      : this(PlcCharArrayType.Of(address, initialValue.Length), initialValue) {
    }

    /// <summary>
    /// Initialisiert eine Variable des Typs <see cref="PlcCharArray"/>.
    /// </summary>
    /// <param name="type">Die dem Datenelement zugrundeliegende Typdefinition.</param>
    /// <param name="initialValue">Der Wert, mit dem das Prozessabbildelement initialisiert werden soll.</param>
    public PlcCharArray(PlcCharArrayType type, params char[] initialValue)
      : base(type, initialValue) {
    }

    /// <summary>
    /// Initialisiert eine Variable des Typs <see cref="PlcCharArray"/>.
    /// </summary>
    /// <param name="address">Die Einstiegsadresse des Datenelements.</param>
    /// <param name="aliasName">Der Alias-Name des Datenelements.</param>
    /// <param name="length">Die Reservierungslänge des Datenelements.</param>
    public PlcCharArray(PlcTarget address, PlcIdentifier aliasName, int length)
      : base(PlcCharArrayType.Of(address, length), aliasName, Array.Empty<char>()) {
    }

    /// <summary>
    /// Initialisiert eine Variable des Typs <see cref="PlcCharArray"/>.
    /// </summary>
    /// <param name="address">Die Einstiegsadresse des Datenelements.</param>
    /// <param name="aliasName">Der Alias-Name des Datenelements.</param>
    /// <param name="initialValue">Der Wert, mit dem das Prozessabbildelement initialisiert werden soll.</param>
    public PlcCharArray(PlcTarget address, PlcIdentifier aliasName, params char[] initialValue)
      : base(PlcCharArrayType.Of(address, initialValue.Length), aliasName, initialValue) {
    }

    /// <summary>
    /// Initialisiert eine Variable des Typs <see cref="PlcCharArray"/>.
    /// </summary>
    /// <param name="type">Die dem Datenelement zugrundeliegende Typdefinition.</param>
    /// <param name="aliasName">Der Alias-Name des Datenelements.</param>
    /// <param name="initialValue">Der Wert, mit dem das Prozessabbildelement initialisiert werden soll.</param>
    public PlcCharArray(PlcCharArrayType type, PlcIdentifier aliasName, params char[] initialValue)
      : base(type, aliasName, initialValue) {
    }

    /// <summary>
    /// Erstellt die Variable für das Element am angegebenen Index.
    /// </summary>
    /// <param name="index">Der Index des Elements.</param>
    protected override PlcCharVariable CreateElement(int index) {
      // The cast expects the array type to hand out a PlcCharType for each index.
      var elementType = (PlcCharType)this.Type.GetElementType(index);
      // The alias is built from the array's Name and the index through a resource format string.
      var aliasName = string.Format(StringResources.GetString(-1445216959), this.Name, index);

      // The element variable starts with the char held at this index when it is created.
      return new PlcCharVariable(elementType, (PlcIdentifier)aliasName, this[index]);
    }

    /// <summary>
    /// Ruft den in der SPS verbundenen Wert dieses Prozessabbildelements ab.
    /// </summary>
    /// <param name="connection">Das zum Zugriff auf die SPS verwendete <see cref="PlcDeviceConnection"/>-Objekt.</param>
    /// <returns>
    /// Der Wert, der in der SPS verbunden dieses Prozessabbildelements ist.
    /// </returns>
    protected override char[] ReadFromDevice(PlcDeviceConnection connection) {
      var read = connection.ReadChar((PlcCharArrayType)this.Type);
      var value = this.Value;
      // Only the shorter of the two lengths is copied. Reading 5 chars into an 8-char buffer
      // overwrites the first 5 and leaves the last 3 as they were, and reading 10 into 8 drops the
      // last 2.
      Array.Copy(read, value, Math.Min(read.Length, value.Length));

      // Returns the buffer that was just updated in place, so the array instance held by this
      // variable does not change.
      return this.Value;
    }

    protected override IPlcValue CreateRelocated(PlcAddress address) {
      // The relocated copy keeps name and length but starts from an empty initial value; the
      // current chars are not carried over.
      return new PlcCharArray(address, this.Name, this.GetLength());
    }
    /// <summary>
    /// Schreibt den Wert dieses Prozessabbildelements in die SPS.
    /// </summary>
    /// <param name="connection">Das zum Zugriff auf die SPS verwendete <see cref="PlcDeviceConnection"/>-Objekt.</param>
    /// <param name="value">Den zu schreibenden in der SPS verbunden Wert.</param>
    protected override void WriteToDevice(PlcDeviceConnection connection, char[] value) {
      // The device is written first, so if WriteChar throws, the local buffer stays as it was.
      connection.WriteChar((PlcCharArrayType)this.Type, value);
      var _thisValue_ = this.Value;
      // The local buffer then takes at most its own length of chars, the same truncation as in
      // ReadFromDevice.
      Array.Copy(value, _thisValue_, Math.Min(value.Length, _thisValue_.Length));
    }
  }
}
