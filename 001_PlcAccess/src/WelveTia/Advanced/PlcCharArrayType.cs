/*
 * Describes fixed-length character arrays. Every Of overload checks that the length lies between 0
 * and MaxLength before asking PlcType.Of for a Char-coded type with element type char. The
 * returned type yields a NUL-filled default and PlcCharArray entities bound to it.
 */
using System;
using PlcAccess;

namespace WelveTia.Advanced
{
    internal class PlcCharArrayType : PlcArrayType
    {
        internal PlcCharArrayType(TagDefinition metadata) : base(metadata)
        {
        }

        public override object DefaultValue
        {
            // A new array of Length '\0' characters is returned per call; Length 0 gives an empty
            // array.
            get { return new char[Length]; }
        }

        public static PlcCharArrayType Of(int length)
        {
            Guard2.EnsureInRange(length, StringResources.GetString(-1445216924), 0, MaxLength);
            return (PlcCharArrayType)PlcType.Of(PlcTypeCode.Char, typeof(char), length);
        }

        public static PlcCharArrayType Of(PlcTarget identity, int length)
        {
            Guard2.EnsureInRange(length, StringResources.GetString(-1445216924), 0, MaxLength);
            return (PlcCharArrayType)PlcType.Of(PlcTypeCode.Char, typeof(char), identity, length);
        }

        public static PlcCharArrayType Of(PlcTarget identity, PlcIdentifier name, int length)
        {
            Guard2.EnsureInRange(length, StringResources.GetString(-1445216924), 0, MaxLength);
            return (PlcCharArrayType)PlcType.Of(PlcTypeCode.Char, typeof(char), identity, name, length);
        }

        public override IHasPlcType CreateEntity()
        {
            return new PlcCharArray(this);
        }
    }
}
