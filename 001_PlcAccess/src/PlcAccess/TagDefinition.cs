/*
 * Describes one PLC memory location as a fixed definition made of CLR type, type code, address,
 * name, optional length, access settings and child members. Every constructor ends in the main
 * one, and -1 means no explicit length. The main constructor null-checks its arguments and copies
 * the members. It then calls Normalize, which turns a length into an array type and expands Object
 * members at absolute addresses, and then Validate, which rejects combinations the type code does
 * not allow. Equality and the hash code cover the same fields and compare members only by Scope()
 * and DataType().
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using WelveTia.Advanced;

namespace PlcAccess {
  /// <summary>
  /// Repräsentiert eine Speicherstelle innerhalb einer Speicherressource.
  /// </summary>
  internal sealed class TagDefinition {
    /// <summary>
    /// Normalize may replace this with its array type.
    /// </summary>
    private System.Type type;
    private PlcTarget address;
    /// <summary>
    /// -1 means no explicit length; Normalize forces any negative value to -1 for non-array,
    /// non-String definitions.
    /// </summary>
    private int length;
    /// <summary>
    /// Not part of equality or of the hash code.
    /// </summary>
    private AddressAllocator query;
    /// <summary>
    /// Private copy of the members passed in; Normalize may replace it for Object definitions.
    /// </summary>
    private IPlcMember[] elements;
    private PlcIdentifier alias;
    private PlcTypeCode typeCode;

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="TagDefinition"/>-Klasse.
    /// </summary>
    /// <param name="typeCode">Eine Konstante, die den Datentyp der Speicherstelle bezeichnet.</param>
    /// <param name="type">Der .NET-Datentyp, dem die Speicherstelle entspricht.</param>
    /// <param name="address">Die Adresse der Speicherstelle innerhalb der SPS.</param>
    /// <param name="alias">Der Name des Elements.</param>
    /// <param name="query">Die Informationen bezüglich des Zugriffs auf die SPS.</param>
    /// <param name="members">Eine Aufzählung von Speicherelementen, die unterhalb dieser Speicherstelle angeordnet sind.</param>
    public TagDefinition(PlcTypeCode typeCode, System.Type type, PlcTarget address, PlcIdentifier alias, AddressAllocator query, IEnumerable<IPlcMember> members)
      : this(typeCode, type, address, alias, -1, query, members) {
    }

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="TagDefinition"/>-Klasse.
    /// </summary>
    /// <param name="typeCode">Eine Konstante, die den Datentyp der Speicherstelle bezeichnet.</param>
    /// <param name="type">Der .NET-Datentyp, dem die Speicherstelle entspricht.</param>
    /// <param name="address">Die Adresse der Speicherstelle innerhalb der SPS.</param>
    /// <param name="alias">Der Name des Elements.</param>
    /// <param name="query">Die Informationen bezüglich des Zugriffs auf die SPS.</param>
    /// <param name="members">Eine Liste von Speicherelementen, die unterhalb dieser Speicherstelle angeordnet sind.</param>
    public TagDefinition(PlcTypeCode typeCode, System.Type type, PlcTarget address, PlcIdentifier alias, AddressAllocator query, params IPlcMember[] members)
      : this(typeCode, type, address, alias, -1, query, members) {
    }

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="TagDefinition"/>-Klasse.
    /// </summary>
    /// <param name="typeCode">Eine Konstante, die den Datentyp der Speicherstelle bezeichnet.</param>
    /// <param name="type">Der .NET-Datentyp, dem die Speicherstelle entspricht.</param>
    /// <param name="address">Die Adresse der Speicherstelle innerhalb der SPS.</param>
    /// <param name="alias">Der Name des Elements.</param>
    /// <param name="length">Die Länge, die zum Setzen der Länge der entsprechenden Speicherstelle in der SPS verwendet werden kann.</param>
    /// <param name="query">Die Informationen bezüglich des Zugriffs auf die SPS.</param>
    /// <param name="members">Eine Aufzählung von Speicherelementen, die unterhalb dieser Speicherstelle angeordnet sind.</param>
    /// <exception cref="ArgumentException">
    /// <paramref name="alias"/>, <paramref name="address"/> oder <paramref name="query"/> ist
    /// <see langword="null"/>.oder<paramref name="type"/> ist <see langword="null"/>.oderDie
    /// Speicherelemente unterhalb der Speicherstelle sind nicht unabhängig voneinander nutzbar oder
    /// einzelne Speicherelemente sind gleich <see langword="null"/>.
    /// </exception>
    public TagDefinition(PlcTypeCode typeCode, System.Type type, PlcTarget address, PlcIdentifier alias, int length, AddressAllocator query, IEnumerable<IPlcMember> members) {
      // The guards run before members is enumerated, so a null sequence is reported by Guard2 and
      // not by ToArray.
      Guard2.EnsureNotNull(type, StringResources.GetString(-1445221736), false);
      Guard2.EnsureNotNull(address, StringResources.GetString(-1445216937), false);
      Guard2.EnsureNotNull(alias, StringResources.GetString(-1445222829), false);
      Guard2.EnsureNotNull(query, StringResources.GetString(-1445221708), false);
      Guard2.EnsureNotNull(members, StringResources.GetString(-1445221750), false);

      // Copying to an array enumerates members once and detaches the definition from the caller's
      // collection. The loop then checks each element and puts its index into the message, so a
      // null at position 2 is reported with 2.
      this.elements = members.ToArray();
      for (int __i = 0, __len = this.elements.Length; __i < __len; __i++) {
        Guard2.EnsureNotNull(this.elements[__i], string.Format(StringResources.GetString(-1445221701), __i), false);
      }

      this.typeCode = typeCode;
      this.type = type;
      this.address = address;
      this.alias = alias;
      this.length = length;
      this.query = query;

      // Normalize must run first: it may wrap type in an array and reset length, and Validate
      // checks those normalized values, not the raw arguments.
      this.Normalize();
      this.Validate();
    }

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="TagDefinition"/>-Klasse.
    /// </summary>
    /// <param name="typeCode">Eine Konstante, die den Datentyp der Speicherstelle bezeichnet.</param>
    /// <param name="type">Der .NET-Datentyp, dem die Speicherstelle entspricht.</param>
    /// <param name="alias">Der Name des Elements.</param>
    /// <param name="address">Die Adresse der Speicherstelle innerhalb der SPS.</param>
    /// <param name="length">Die Länge, die zum Setzen der Länge der entsprechenden Speicherstelle in der SPS verwendet werden kann.</param>
    /// <param name="query">Die Informationen bezüglich des Zugriffs auf die SPS.</param>
    /// <param name="members">Eine Liste von Speicherelementen, die unterhalb dieser Speicherstelle angeordnet sind.</param>
    /// <exception cref="ArgumentException">
    /// <paramref name="alias"/>, <paramref name="address"/> oder <paramref name="query"/> ist
    /// <see langword="null"/>.oder<paramref name="type"/> ist <see langword="null"/>.oderDie
    /// Speicherelemente unterhalb der Speicherstelle sind nicht unabhängig voneinander nutzbar oder
    /// einzelne Speicherelemente sind gleich <see langword="null"/>.
    /// </exception>
    public TagDefinition(PlcTypeCode typeCode, System.Type type, PlcTarget address, PlcIdentifier alias, int length, AddressAllocator query, params IPlcMember[] members)
      : this(typeCode, type, address, alias, length, query, (IEnumerable<IPlcMember>) members) {
    }

    /// <summary>
    /// Ruft den Basis-Datentyp dieser PLC-Speicherstelle ab.
    /// </summary>
    public System.Type GetClrType() {
      return this.type;
    }

    /// <summary>
    /// Ruft die Adresse der Speicherstelle ab.
    /// </summary>
    public PlcTarget GetAddress() {
      return this.address;
    }

    /// <summary>
    /// Ruft die Kommunikationssparameter der Speicherstelle ab.
    /// </summary>
    public AddressAllocator GetAccessMode() {
      return this.query;
    }

    /// <summary>
    /// Ruft die maximale Länge der Speicherstelle ab.
    /// </summary>
    public int GetElementCount() {
      return this.length;
    }

    /// <summary>
    /// Ruft alle Elemente unterhalb dieser Speicherstelle ab.
    /// </summary>
    public IPlcMember[] GetMembers() {
      // Returns a new array on each call, so callers cannot change the definition's members.
      return this.elements.ToArray();
    }

    /// <summary>
    /// Ruft den Alias-Namen dieses Elements ab.
    /// </summary>
    public PlcIdentifier GetTagName() {
      return this.alias;
    }

    /// <summary>
    /// Ruft einen Wert bezeichnendes Konstante ab, die den Datentyp der Speicherstelle bezeichnet.
    /// </summary>
    public PlcTypeCode GetTypeCode() {
      return this.typeCode;
    }

    /// <summary>
    /// Bestimmt, ob zwei <see cref="TagDefinition"/>-Instanzen gleich sind.
    /// </summary>
    public override bool Equals(object obj) {
      // An obj that is not a TagDefinition becomes null through as and so compares unequal.
      return this.IsSameAs(obj as TagDefinition);
    }

    /// <summary>
    /// Bestimmt, ob zwei <see cref="TagDefinition"/>-Instanzen gleich sind.
    /// </summary>
    public bool IsSameAs(TagDefinition m) {
      if (m == null) {
        return false;
      }

      // Members are compared pairwise by position and only by Scope() and DataType(), so the same
      // members in another order are unequal.
      bool equalElements = (this.elements.Length == m.elements.Length);
      if (equalElements) {
        for (int __i = 0; __i < this.elements.Length; __i++) {
          var this_element = this.elements[__i];
          var other_element = m.elements[__i];

          if (!this_element.Scope().Equals(other_element.Scope()) ||
            !this_element.DataType().Equals(other_element.DataType())) {
            equalElements = false;
            break;
          }
        }
      }

      // query is not compared, so definitions that differ only in access settings are equal.
      return equalElements &&
        this.typeCode.Equals(m.typeCode) &&
        this.type.Equals(m.type) &&
        this.alias.Equals(m.alias) &&
        this.address.Equals(m.address) &&
        this.length.Equals(m.length);
    }

    /// <summary>
    /// Gibt einen Hashwert für die aktuelle <see cref="TagDefinition"/> zurück.
    /// </summary>
    public override int GetHashCode() {
      // Each step multiplies by 33 through (h << 5) + h and then XORs in the next value; for
      // example, retHash starts at 7 and becomes 7 * 33 = 231 before typeCode is XORed in.
      int hash = 3;

      // The member loop uses the same Scope() and DataType() as IsSameAs, so equal definitions get
      // equal hashes.
      for (int __i = 0; __i < this.elements.Length; __i++) {
        var _element = this.elements[__i];

        hash = ((hash << 5) + hash) ^ _element.Scope().GetHashCode();
        hash = ((hash << 5) + hash) ^ _element.DataType().GetHashCode();
      }

      int retHash = 7;
      retHash = ((retHash << 5) + retHash) ^ (int)this.typeCode;
      retHash = ((retHash << 5) + retHash) ^ this.type.GetHashCode();
      retHash = ((retHash << 5) + retHash) ^ this.alias.GetHashCode();
      retHash = ((retHash << 5) + retHash) ^ this.address.GetHashCode();
      retHash = ((retHash << 5) + retHash) ^ this.length.GetHashCode();
      retHash = ((retHash << 5) + retHash) ^ hash;
      // With no members, hash stays 3 and the count 0 is mixed in last.
      retHash = ((retHash << 5) + retHash) ^ this.elements.Length;

      return retHash;
    }

    private void Normalize() {
      // Any non-String definition with an array type or a length of 0 or more ends up as an array
      // type with its length kept. A scalar element type with length 10 becomes its array type
      // with length 10, and an array type with length -1 stays an array with length -1.
      if ((this.type.IsArray || (this.length >= 0)) && (this.typeCode != PlcTypeCode.String)) {
        if (!this.type.IsArray) {
          this.type = this.type.MakeArrayType();
        }
      } else if (this.typeCode != PlcTypeCode.String) {
        // A non-array, non-String definition with a negative length is set to exactly -1, so -5
        // becomes -1. String keeps both type and length for Validate to range-check.
        this.length = -1;
      }

      var adr = this.address as PlcAddress;
      var op = this.address as PlcOperand;
      // Expansion runs only for Object definitions whose address is a PlcAddress or a PlcOperand
      // not of type Text. The members are then replaced by the result of
      // PlcType.CreateAbsoluteMembers for that address and query.
      if ((adr != null) || ((op != null) && (op.Type != OperandType.Text))) {
        if (this.typeCode == PlcTypeCode.Object) {
          this.elements = PlcType.CreateAbsoluteMembers(this.address, this.query, this.elements).ToArray();
        }
      }
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Dies ist ein Syntaxprüfer.")]
    private void Validate() {
      // A local copy lets the element type be checked without altering the field.
      var type = this.type;

      // Maximal eindimensionale Arrays.
      if (type.IsArray) {
        // Only one-dimensional arrays of non-array elements pass; a jagged type and a type of rank
        // 2 or more are rejected with different messages.
        if (type.GetElementType().IsArray) {
          throw new ArgumentException(LocalizedStrings.GetTextSeven());
        }

        if (type.GetArrayRank() > 1) {
          throw new ArgumentException(LocalizedStrings.GetTextEight());
        }

        type = type.GetElementType();
      }

      // The element type must equal the CLR type that PlcType maps the type code to; only Object
      // definitions may use a subclass of it instead.
      var attrType = PlcType.GetType(this.typeCode);

      // Allgemeiner Typ.
      if (type != attrType) {
        // Untertypen sind nur bei Objekt-Speicherstellen erlaubt.
        if (this.typeCode == PlcTypeCode.Object) {
          if (!type.IsSubclassOf(attrType)) {
            throw new ArgumentException(StringResources.GetString(-1445221676));
          }
        } else {
          throw new ArgumentException(StringResources.GetString(-1445221676));
        }
      }

      // Länge.
      if (this.length != -1) {
        // An explicit length is rejected for None, the date and time codes and Object. String
        // allows 0 to 254 and every other code 0 to 65535, so a String of length 300 fails while a
        // Byte array of length 300 passes.
        switch (this.typeCode) {
          case PlcTypeCode.None:
          case PlcTypeCode.Date:
          case PlcTypeCode.DateTime:
          case PlcTypeCode.DateTimeLong:
          case PlcTypeCode.S5Time:
          case PlcTypeCode.Time:
          case PlcTypeCode.TimeOfDay:
          case PlcTypeCode.Object:
            throw new ArgumentException(StringResources.GetString(-1445222076));
          case PlcTypeCode.String:
            Guard2.EnsureInRange(this.length, StringResources.GetString(-1445216924), 0, 254);
            break;
          default:
            Guard2.EnsureInRange(this.length, StringResources.GetString(-1445216924), 0, 65535);
            break;
        }
      }

      var adr = this.address as PlcAddress;
      var op = this.address as PlcOperand;

      if (adr != null) {
        if (!((this.typeCode == PlcTypeCode.None) || (this.typeCode == PlcTypeCode.Object))) {
          // For a PlcAddress with a concrete type code, the size of the address's raw type must
          // not exceed the size of the type code, both taken from PlcType.GetSize with false.
          var elemLength = PlcType.GetSize(this.typeCode, false);
          if (PlcType.GetSize(adr.RawType, false) > elemLength) {
            throw new ArgumentException(LocalizedStrings.GetTextFive());
          }
        }
      } else if (op != null) {
        // A PlcOperand address is accepted only for Object definitions. An address of any other
        // kind skips both checks.
        if (this.typeCode != PlcTypeCode.Object) {
          throw new ArgumentException(StringResources.GetString(-1445221643));
        }
      }
    }
  }
}
