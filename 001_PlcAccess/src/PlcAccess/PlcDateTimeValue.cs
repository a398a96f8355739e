/*
 * Holds a DateTime value in the process image. All constructors end in one that rejects values
 * outside PlcDateTimeType.MinValue to MaxValue. Missing arguments default to
 * PlcDateTimeType.Relative as the type and MinValue as the value. RelocateOperand and
 * CreateVariable clone the variable onto another type and carry over its scope, value and name.
 */
using System;
using WelveTia.Advanced;

namespace PlcAccess {
  /// <summary>
  /// Stellt eine Variable bereit, die den Wert einer SPS-Speicherstelle speichert.
  /// </summary>
  internal sealed class PlcDateTimeValue : PlcTag<DateTime> {
    public PlcDateTimeValue(PlcIdentifier aliasName)
      : this(aliasName, PlcDateTimeType.MinValue) {
    }

    public PlcDateTimeValue(PlcIdentifier aliasName, DateTime initialValue)
      : this(PlcDateTimeType.Relative, aliasName, initialValue) {
    }

    public PlcDateTimeValue(PlcTarget address, PlcIdentifier aliasName)
      : this(PlcDateTimeType.Of(address), aliasName, PlcDateTimeType.MinValue) {
    }

    public PlcDateTimeValue(PlcTarget address, PlcIdentifier aliasName, DateTime initialValue)
      : this(PlcDateTimeType.Of(address), aliasName, initialValue) {
    }

    public PlcDateTimeValue(PlcDateTimeType type, PlcIdentifier aliasName)
      : this(type, aliasName, PlcDateTimeType.MinValue) {
    }

    /// <summary>
    /// Initialisiert eine nicht befangene (unreferenced) Variable des Typs <see cref="PlcDateTimeValue"/>.
    /// </summary>
    public PlcDateTimeValue(PlcDateTimeType type, PlcIdentifier aliasName, DateTime initialValue)
      : base(type, aliasName, initialValue) {
      // Überprüfen
      if (initialValue < PlcDateTimeType.MinValue || initialValue > PlcDateTimeType.MaxValue) {
        // The range check runs after the base constructor has already received initialValue, but
        // the throw still aborts construction.
        throw new ArgumentOutOfRangeException(StringResources.GetString(-1445216614));
      }
    }

    /// <summary>
    /// Liefert eine Instanz mit absoluter Adresse zur angegebenen Basisadresse.
    /// </summary>
    public override IPlcMember RelocateOperand(PlcTarget baseAddress) {
      // baseAddress is checked even when the type is already absolute and this instance is
      // returned unchanged.
      Guard2.EnsureNotNull(baseAddress, StringResources.GetString(-1445216937), false);

      // Eine absolute Adresse gegeben, schon die aktuelle Instanz
      if (this.DataType().IsAbsolute)
        return this;

      // The clone gets the absolute form of the type for baseAddress. SetName then copies the
      // name, because the constructor's alias slot receives Scope().
      var clone = new PlcDateTimeValue((PlcDateTimeType)this.DataType().MakeAbsoluteType(baseAddress), this.Scope(), this.GetValue());
      clone.SetName(this.Name());

      return clone;
    }

    protected override PlcVariable3 CreateVariable(PlcType type) {
      // Clones the same way as RelocateOperand but onto the given type, which must be a
      // PlcDateTimeType or the cast throws.
      var clone = new PlcDateTimeValue((PlcDateTimeType)type, this.Scope(), this.GetValue());
      clone.SetName(this.Name());

      return clone;
    }
  }
}
