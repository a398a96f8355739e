/*
 * Defines a tag that holds an unsigned 16-bit value at an identifier-based address. The
 * constructors without a type argument all chain down to the last one. Those without an operand
 * use PlcUInt16Type.Relative, those with one use PlcUInt16Type.Of(operand), and an omitted initial
 * value becomes 0. RelocateOperand and CreateVariable each build a copy that keeps the address
 * from Scope(), the current value and the name, and they differ only in where the new type comes
 * from.
 */
using WelveTia.Advanced;
using System.CodeDom.Compiler;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;

namespace PlcAccess
{
    //
    // Zusammenfassung:
    //     Represents a 16-bit unsigned integer.
    internal sealed class PlcUInt16Tag : PlcTag<ushort>
    {
        //
        // Zusammenfassung:
        //     Constructs a 16-bit unsigned integer value relative to the data block of the
        //     actually processed operand.
        //
        // Parameter:
        //   address:
        //     The zero-based address of the 16-bit unsigned integer.
        public PlcUInt16Tag(PlcIdentifier address)
            : this(address, 0)
        {
        }

        //
        // Zusammenfassung:
        //     Constructs a 16-bit unsigned integer value relative to the data block of the
        //     actually processed operand.
        //
        // Parameter:
        //   address:
        //     The zero-based address of the 16-bit unsigned integer.
        //
        //   initialValue:
        //     The initial value.
        public PlcUInt16Tag(PlcIdentifier address, ushort initialValue)
            : this(PlcUInt16Type.Relative, address, initialValue)
        {
        }

        //
        // Zusammenfassung:
        //     Constructs a 16-bit unsigned integer value relative to the data block of the
        //     specified operand.
        //
        // Parameter:
        //   operand:
        //     The operand.
        //
        //   address:
        //     The zero-based address of the 16-bit unsigned integer.
        public PlcUInt16Tag(PlcTarget operand, PlcIdentifier address)
            : this(PlcUInt16Type.Of(operand), address)
        {
        }

        //
        // Zusammenfassung:
        //     Constructs a 16-bit unsigned integer value relative to the data block of the
        //     specified operand.
        //
        // Parameter:
        //   operand:
        //     The operand.
        //
        //   address:
        //     The zero-based address of the 16-bit unsigned integer.
        //
        //   initialValue:
        //     The initial value.
        public PlcUInt16Tag(PlcTarget operand, PlcIdentifier address, ushort initialValue)
            : this(PlcUInt16Type.Of(operand), address, initialValue)
        {
        }

        //
        // Zusammenfassung:
        //     Constructs a 16-bit unsigned integer value.
        //
        // Parameter:
        //   type:
        //     The type of operand and data block.
        //
        //   address:
        //     The address of the 16-bit unsigned integer.
        public PlcUInt16Tag(PlcUInt16Type type, PlcIdentifier address)
            : this(type, address, (ushort)0)
        {
        }

        //
        // Zusammenfassung:
        //     Constructs a 16-bit unsigned integer value.
        //
        // Parameter:
        //   type:
        //     The type of operand and data block.
        //
        //   address:
        //     The address of the 16-bit unsigned integer.
        //
        //   initialValue:
        //     The initial value.
        public PlcUInt16Tag(PlcUInt16Type type, PlcIdentifier address, ushort initialValue)
            : base(type, address, initialValue)
        {
        }

        //
        // Zusammenfassung:
        //     Constructs a 16-bit unsigned integer value relative to the data block of the
        //     specified operand.
        //
        // Parameter:
        //   operand:
        //     The operand.
        public override IPlcMember RelocateOperand(PlcTarget operand)
        {
            // The operand is checked before the absolute test, so a null operand throws even for a
            // tag whose type is already absolute.
            Guard2.EnsureNotNull(operand, StringResources.GetString(-1445216937), false);
            // An absolute type is already bound to an operand, so the tag is returned as is;
            // callers may get back the same instance rather than a copy.
            if (DataType().IsAbsolute)
            {
                return this;
            }
            // MakeAbsoluteType returns a general type, and the cast through object to
            // PlcUInt16Type throws InvalidCastException if it yields any other type.
            PlcUInt16Tag z = new PlcUInt16Tag((PlcUInt16Type)(object)DataType().MakeAbsoluteType(operand), Scope(), GetValue());
            // The constructors take no name, so it is copied here; without this line the relocated
            // tag would lose its name.
            z.SetName(Name());
            return z;
        }

        /// <summary>
        /// Unlike RelocateOperand, this always makes a new tag, taking newType as given without
        /// checking whether it is absolute.
        /// </summary>
        protected override PlcVariable3 CreateVariable(PlcType newType)
        {
            PlcUInt16Tag z = new PlcUInt16Tag((PlcUInt16Type)(object)newType, Scope(), GetValue());
            z.SetName(Name());
            return z;
        }

    }
}
