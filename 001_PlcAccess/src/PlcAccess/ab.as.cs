/*
 * Defines a tag for a 32-bit IEEE floating point value at an identifier-based address.
 * Constructors without a type resolve one themselves: PlcRealType.Relative without an operand and
 * PlcRealType.Of(operand) with one, and an omitted initial value becomes 0f. Both RelocateOperand
 * and CreateVariable return a new tag that carries the address from Scope(), the current value and
 * the name under a different type.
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
    //     Represents a 32-bit floating point value according to IEEE/ANSI.
    internal sealed class PlcRealTag : PlcTag<float>
    {
        //
        // Zusammenfassung:
        //     Constructs a 32-bit floating point value relative to the data block of the
        //     actually processed operand.
        //
        // Parameter:
        //   address:
        //     The zero-based address of the double-word.
        public PlcRealTag(PlcIdentifier address)
            : this(address, 0f)
        {
        }

        //
        // Zusammenfassung:
        //     Constructs a 32-bit floating point value relative to the data block of the
        //     actually processed operand.
        //
        // Parameter:
        //   address:
        //     The zero-based address of the double-word.
        //
        //   initialValue:
        //     The initial value.
        public PlcRealTag(PlcIdentifier address, float initialValue)
            : this(PlcRealType.Relative, address, initialValue)
        {
        }

        //
        // Zusammenfassung:
        //     Constructs a 32-bit floating point value relative to the data block of the
        //     specified operand.
        //
        // Parameter:
        //   operand:
        //     The operand.
        //
        //   address:
        //     The zero-based address of the double-word.
        public PlcRealTag(PlcTarget operand, PlcIdentifier address)
            : this(PlcRealType.Of(operand), address)
        {
        }

        //
        // Zusammenfassung:
        //     Constructs a 32-bit floating point value relative to the data block of the
        //     specified operand.
        //
        // Parameter:
        //   operand:
        //     The operand.
        //
        //   address:
        //     The zero-based address of the double-word.
        //
        //   initialValue:
        //     The initial value.
        public PlcRealTag(PlcTarget operand, PlcIdentifier address, float initialValue)
            : this(PlcRealType.Of(operand), address, initialValue)
        {
        }

        //
        // Zusammenfassung:
        //     Constructs a 32-bit floating point value.
        //
        // Parameter:
        //   type:
        //     The type of operand and data block.
        //
        //   address:
        //     The address of the double-word.
        public PlcRealTag(PlcRealType type, PlcIdentifier address)
            : this(type, address, 0f)
        {
        }

        //
        // Zusammenfassung:
        //     Constructs a 32-bit floating point value.
        //
        // Parameter:
        //   type:
        //     The type of operand and data block.
        //
        //   address:
        //     The address of the double-word.
        //
        //   initialValue:
        //     The initial value.
        public PlcRealTag(PlcRealType type, PlcIdentifier address, float initialValue)
            : base(type, address, initialValue)
        {
        }

        //
        // Zusammenfassung:
        //     Constructs a 32-bit floating point value relative to the data block of the
        //     specified operand.
        //
        // Parameter:
        //   operand:
        //     The operand.
        public override IPlcMember RelocateOperand(PlcTarget operand)
        {
            // A null operand throws here regardless of whether the type is absolute.
            Guard2.EnsureNotNull(operand, StringResources.GetString(-1445216937), false);
            // When the type is already absolute, the operand is ignored and this same instance
            // comes back, so relocation never rebinds an absolute tag.
            if (DataType().IsAbsolute)
            {
                return this;
            }
            // The type returned by MakeAbsoluteType is cast through object, and a result that is
            // not a PlcRealType throws InvalidCastException.
            PlcRealTag obj = new PlcRealTag((PlcRealType)(object)DataType().MakeAbsoluteType(operand), Scope(), GetValue());
            // The name is not a constructor argument, so it must be copied or the new tag would
            // lose it.
            obj.SetName(Name());
            return obj;
        }

        /// <summary>
        /// Always builds a new tag under newType, without the absolute check that RelocateOperand
        /// makes; the current value is carried over as is.
        /// </summary>
        protected override PlcVariable3 CreateVariable(PlcType newType)
        {
            PlcRealTag obj = new PlcRealTag((PlcRealType)(object)newType, Scope(), GetValue());
            obj.SetName(Name());
            return obj;
        }
    }
}
