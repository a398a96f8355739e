/*
 * Describes a single character value. Of builds a Char-coded type for a target and optional name
 * through PlcType.Of, and Relative caches one untargeted instance. DefaultValue is the NUL
 * character, and CreateEntity returns a PlcCharVariable for the type.
 */
using System;
using PlcAccess;

namespace WelveTia.Advanced
{
    internal class PlcCharType : PlcValueType
    {
        internal PlcCharType(TagDefinition metadata) : base(metadata)
        {
        }

        private static PlcCharType relative;
        private static object syncRoot = new object();

        public static PlcCharType Relative
        {
            get
            {
                // Only the first reader under the lock creates the instance; all others reuse it.
                lock (syncRoot)
                    if (relative == null)
                        relative = (PlcCharType)PlcType.Of(PlcTypeCode.Char, typeof(char));
                return relative;
            }
        }

        public override object DefaultValue
        {
            // The NUL character, code 0, is the starting value, just as zero is for bytes.
            get { return '\0'; }
        }

        public static PlcCharType Of(PlcTarget identity)
        {
            return (PlcCharType)PlcType.Of(PlcTypeCode.Char, typeof(char), identity);
        }

        public static PlcCharType Of(PlcTarget identity, PlcIdentifier name)
        {
            return (PlcCharType)PlcType.Of(PlcTypeCode.Char, typeof(char), identity, name);
        }

        public override IHasPlcType CreateEntity()
        {
            return new PlcCharVariable(this);
        }
    }
}
