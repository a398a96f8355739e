/*
 * Provides character and 16-bit unsigned integer array values that can be bound to a concrete
 * controller target, a tag collection keyed by name, and a plain record of integer fields. Both
 * array types follow one pattern: constructors build the array type from a length, optionally for
 * a target, and relocation or variable creation makes a new instance of the same kind that keeps
 * the name. The tag collection takes each item's key from its tag name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Management;
using System.Text.RegularExpressions;
using WelveTia.Advanced;

namespace PlcAccess
{
    internal sealed class CharArrayValue : PlcArray2<char>
    {
        public CharArrayValue(PlcIdentifier name, int length) : this(WelveTia.Advanced.PlcCharArrayType.Of(length), name) { }
        public CharArrayValue(PlcTarget target, PlcIdentifier name, int length) : this(WelveTia.Advanced.PlcCharArrayType.Of(target, length), name) { }
        public CharArrayValue(WelveTia.Advanced.PlcCharArrayType type, PlcIdentifier name) : base(type, name) { }
        /// <summary>
        /// An already absolute type returns this same instance, so callers may get back the object
        /// they passed in. Otherwise the new value gets Scope() through the constructor and its
        /// name is copied by SetName afterwards.
        /// </summary>
        public override IPlcMember RelocateOperand(PlcTarget target)
        {
            Guard2.EnsureNotNull(target, StringResources.GetString(-1445216937), false);
            if (DataType().IsAbsolute)
                return this;
            var result = new CharArrayValue((WelveTia.Advanced.PlcCharArrayType)DataType().MakeAbsoluteType(target), Scope());
            result.SetName(Name());
            return result;
        }
        /// <summary>
        /// Makes a sibling of the same kind for the given type. The cast throws
        /// InvalidCastException if the type is not a character array type.
        /// </summary>
        protected override PlcVariable3 CreateVariable(WelveTia.Advanced.PlcType type)
        {
            var result = new CharArrayValue((WelveTia.Advanced.PlcCharArrayType)type, Scope());
            result.SetName(Name());
            return result;
        }
    }

    /// <summary>
    /// Plain mutable fields that start at zero; nothing here checks their ranges.
    /// </summary>
    internal sealed class SizeInfo
    {
        public int Index;
        public int Length;
        public int Start;
        public int Position;
        public int Group;
        public int Flags;
        public int Limit;
        public int Total;
        public int Count;
        public int Step;
        public int Shift;
    }

    internal sealed class TagCollection : KeyedCollection<PlcIdentifier, PlcVariableBase>
    {
        public TagCollection() { }
        /// <summary>
        /// Items are added one by one in order. A second item with the same tag name makes
        /// KeyedCollection throw ArgumentException, which ends construction.
        /// </summary>
        public TagCollection(IEnumerable<PlcVariableBase> items)
        {
            Guard2.EnsureNotNull(items, StringResources.GetString(-1445222805), false);
            foreach (var item in items)
                Add(item);
        }
        /// <summary>
        /// Casts the string to a PlcIdentifier and adds the wrapped tag. It returns the tag so the
        /// caller can keep it, and a duplicate name throws.
        /// </summary>
        public RelocatableTag CreateAndAdd(string name, IPlcValue value)
        {
            var tag = new RelocatableTag((PlcIdentifier)name, value);
            Add(tag);
            return tag;
        }
        protected override PlcIdentifier GetKeyForItem(PlcVariableBase item)
        {
            Guard2.EnsureNotNull(item, StringResources.GetString(-1445216964), false);
            return item.GetTagName();
        }
    }

    internal sealed class UShortArrayValue : PlcArray2<ushort>
    {
        public UShortArrayValue(PlcIdentifier name, int length) : this(WelveTia.Advanced.PlcUInt16ArrayType.Of(length), name) { }
        public UShortArrayValue(PlcTarget target, PlcIdentifier name, int length) : this(WelveTia.Advanced.PlcUInt16ArrayType.Of(target, length), name) { }
        public UShortArrayValue(WelveTia.Advanced.PlcUInt16ArrayType type, PlcIdentifier name) : base(type, name) { }
        /// <summary>
        /// Follows the same relocation steps as the character array type.
        /// </summary>
        public override IPlcMember RelocateOperand(PlcTarget target)
        {
            Guard2.EnsureNotNull(target, StringResources.GetString(-1445216937), false);
            if (DataType().IsAbsolute)
                return this;
            var result = new UShortArrayValue((WelveTia.Advanced.PlcUInt16ArrayType)DataType().MakeAbsoluteType(target), Scope());
            result.SetName(Name());
            return result;
        }
        protected override PlcVariable3 CreateVariable(WelveTia.Advanced.PlcType type)
        {
            var result = new UShortArrayValue((WelveTia.Advanced.PlcUInt16ArrayType)type, Scope());
            result.SetName(Name());
            return result;
        }
    }
}
