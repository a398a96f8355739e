/*
 * Describes a single boolean value. Of builds a Bool-coded type for a target, optionally with a
 * name, through PlcType.Of. Relative caches one untargeted instance, and CreateEntity binds a
 * PlcBoolean to the type.
 */


namespace WelveTia.Advanced
{
    public class PlcBooleanType : PlcValueType
    {
        internal PlcBooleanType(PlcTypeDescriptor metadata) : base(metadata)
        {
        }

        private static PlcBooleanType relative;
        private static object syncRoot = new object();

        public static PlcBooleanType Relative
        {
            get
            {
                // The lock lets only the first caller build the instance; every later caller on
                // any thread gets that same object.
                lock (syncRoot)
                    if (relative == null)
                        relative = (PlcBooleanType)PlcType.Of(PlcTypeCode.Bool, typeof(bool));
                return relative;
            }
        }

        public override object DefaultValue
        {
            // False is the boxed starting value for a tag of this type.
            get { return false; }
        }

        public static PlcBooleanType Of(PlcIdentity identity)
        {
            return (PlcBooleanType)PlcType.Of(PlcTypeCode.Bool, typeof(bool), identity);
        }

        public static PlcBooleanType Of(PlcIdentity identity, PlcName name)
        {
            return (PlcBooleanType)PlcType.Of(PlcTypeCode.Bool, typeof(bool), identity, name);
        }

        public override IPlcEntity CreateEntity()
        {
            return new PlcBoolean(this);
        }
    }
}
