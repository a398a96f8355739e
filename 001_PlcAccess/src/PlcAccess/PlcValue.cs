/*
 * Defines typed value holders for controller data points and a group type that applies read
 * results. PlcTag keeps one cached value that subclasses read, replace and format. Int16Tag fills
 * that cache from a device connection when it reads, and updates the cache only after a write.
 * StringTag never stores a null text and can make an absolute copy of itself for a target.
 * TagGroup hands tag or variable sequences to a result mapper and builds one new group per member.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.ComponentModel.Design.Serialization;


using WelveTia.Advanced;


namespace PlcAccess
{
    /// <summary>
    /// Holds one TValue next to the type and identifier kept by the base; subclasses change it only
    /// through SetValue.
    /// </summary>
    internal abstract class PlcTag<TValue> : PlcVariable3, ValueMember, IPlcMember, IKeyedValue<IPlcMember>, IRelocatable
    {
        private TValue value;

        /// <summary>
        /// Starts at default(TValue), so a reference type such as String begins as null and
        /// ToString prints the placeholder text.
        /// </summary>
        protected PlcTag(PlcType type, PlcIdentifier identifier) : this(type, identifier, default(TValue)) { }

        protected PlcTag(PlcType type, PlcIdentifier identifier, TValue value) : base(type, identifier)
        {
            this.value = value;
        }

        public TValue GetValue() { return value; }

        protected void SetValue(TValue value) { this.value = value; }

        /// <summary>
        /// Boxes the value for callers that don't know TValue; for a value type, each call yields a
        /// new box.
        /// </summary>
        object ValueMember.GetBoxedValue() { return value; }

        public override String ToString()
        {
            object text = value;
            // A null value is replaced by a fixed resource text, so the format never receives
            // null.
            if (text == null)
                text = StringResources.GetString(-1445219930);

            // If the type name equals the scope, the format gets the type's Identity; otherwise it
            // gets the type's full ToString text, followed by scope and value text.
            return DataType().Name == Scope()
                ? String.Format(StringResources.GetString(-1445216868), 
                    DataType().Identity, Scope(), text)
                : String.Format(StringResources.GetString(-1445216854), 
                    DataType().ToString(), Scope(), text);
        }
    }


    internal sealed class TagGroup : TagGroupBase, IBlockSource, IDescribable, ISupportInitialize
    {
        public TagGroup(IPlcMember member) : base(member) { }

        /// <summary>
        /// Both overloads pass the whole sequence to ResultMapper together with this group; nothing
        /// is stored here.
        /// </summary>
        public void LoadItems(IEnumerable<PlcTag2> tags)
        {
            ResultMapper.ApplyStatuses(this, tags);
        }

        public void LoadItems(IEnumerable<PlcVariable2> variables)
        {
            ResultMapper.ApplyStatuses(this, variables);
        }

        public IEnumerable<PlcTag2> GetTags()
        {
            return PlcTag2.Create(GetPlcType());
        }

        public IEnumerable<PlcVariable2> GetEntries()
        {
            return PlcVariable2.Create(GetPlcType(), GetSourceObject());
        }

        protected override DataNode CreateInstance(IPlcMember member)
        {
            // The guard runs on member before a new group is constructed from it.
            Guard2.EnsureNotNull(member, StringResources.GetString(-1445222812), false);

            return new TagGroup(member);
        }
    }


    internal sealed class Int16Tag : PlcVariable<short>
    {
        /// <summary>
        /// Constructors without a value start at 0; those given a PlcTarget derive the type through
        /// PlcInt16Type.Of.
        /// </summary>
        public Int16Tag(PlcTarget target) : this(target, 0) { }

        public Int16Tag(PlcInt16Type type) : this(type, 0) { }

        public Int16Tag(PlcTarget target, short value) : this(PlcInt16Type.Of(target), value) { }

        public Int16Tag(PlcInt16Type type, short value) : base(type, value) { }

        public Int16Tag(PlcTarget target, PlcIdentifier identifier) : this(target, identifier, 0) { }

        public Int16Tag(PlcInt16Type type, PlcIdentifier identifier) : this(type, identifier, 0) { }

        public Int16Tag(PlcTarget target, PlcIdentifier identifier, short value) : this(PlcInt16Type.Of(target), identifier, value) { }

        public Int16Tag(PlcInt16Type type, PlcIdentifier identifier, short value) : base(type, identifier, value) { }


        protected override short ReadFromDevice(PlcDeviceConnection connection)
        {
            // Stores the read result as the cached Value and then returns that same value.
            Value = connection.ReadInt16((PlcInt16Type)Type);

            return Value;
        }

        protected override IPlcValue CreateRelocated(PlcAddress address)
        {
            return new Int16Tag((PlcTarget)address, Name, Value);
        }

        protected override void WriteToDevice(PlcDeviceConnection connection, short value)
        {
            connection.WriteInt16((PlcInt16Type)Type, value);

            // Value is set only after WriteInt16 returns, so if the write throws, the cache keeps
            // its old value.
            Value = value;
        }
    }


    internal sealed class StringTag : PlcTag<String>
    {
        /// <summary>
        /// A null text becomes String.Empty; without an explicit length, the text's own length is
        /// used, so "abc" gives 3, and the type comes from PlcString.ClampLength.
        /// </summary>
        public StringTag(PlcIdentifier identifier, int length) : this(identifier, String.Empty, length) { }

        public StringTag(PlcIdentifier identifier, String value) : this(identifier, value ?? String.Empty, (value ?? String.Empty).Length) { }

        public StringTag(PlcIdentifier identifier, String value, int length) : this(PlcStringType.Of(PlcString.ClampLength(value, length)), identifier, value ?? String.Empty) { }

        public StringTag(PlcTarget target, PlcIdentifier identifier, int length) : this(target, identifier, String.Empty, length) { }

        public StringTag(PlcTarget target, PlcIdentifier identifier, String value) : this(target, identifier, value, (value ?? String.Empty).Length) { }

        public StringTag(PlcTarget target, PlcIdentifier identifier, String value, int length) : this(PlcStringType.Of(target, PlcString.ClampLength(value, length)), identifier, value ?? String.Empty) { }

        public StringTag(PlcStringType type, PlcIdentifier identifier) : this(type, identifier, String.Empty) { }

        public StringTag(PlcStringType type, PlcIdentifier identifier, String value) : base(type, identifier, value ?? String.Empty) { }


        /// <summary>
        /// Hides the base GetValue: through a StringTag reference, it returns the type's Length,
        /// not the text, while base.GetValue() gives the text.
        /// </summary>
        public new int GetValue() { return DataType().Length; }

        public override IPlcMember RelocateOperand(PlcTarget target)
        {
            Guard2.EnsureNotNull(target, StringResources.GetString(-1445216937), false);

            // An absolute type has nothing to move, so the same instance is returned.
            if (DataType().IsAbsolute) return this;

            // Otherwise a new tag gets the absolute type for the target and the current text, and
            // the name is copied onto it.
            var relocated = new StringTag((PlcStringType)DataType().MakeAbsoluteType(target), Scope(), base.GetValue());
            relocated.SetName(Name());
            relocated.SetValue(base.GetValue());

            return relocated;
        }

        public override String ToString()
        {
            // Non-null text is wrapped between two copies of the same resource text; null gets the
            // placeholder instead.
            string text = base.GetValue();
            if (text == null)
                text = StringResources.GetString(-1445219930);
            else
                text = StringResources.GetString(-1445220599) + text + StringResources.GetString(-1445220599);

            return DataType().Name == Scope()
                ? String.Format(StringResources.GetString(-1445216868), 
                    DataType().Identity, Scope(), text)
                : String.Format(StringResources.GetString(-1445216854), 
                    DataType().ToString(), Scope(), text);
        }


        protected override PlcVariable3 CreateVariable(PlcType type)
        {
            // The new tag keeps this tag's scope, text and name, with only the type replaced.
            var variable = new StringTag((PlcStringType)type, Scope(), base.GetValue());
            variable.SetName(Name());

            return variable;
        }
    }
}
