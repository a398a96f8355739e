/*
 * Describes a named real (Single) member with an initial value, which defaults to 0; without an
 * identity or type it uses the shared relative real type. Each constructor funnels into the last
 * one, which hands type, name and initial value to the base.
 */
using System;
using System.Text;

namespace WelveTia.Advanced
{
    public class PlcRealInfo : PlcValueInfo<Single>
    {
        #region ---- Constructors ----

        public PlcRealInfo(PlcName name)
            : this(name, 0f)
        { }

        public PlcRealInfo(PlcName name, Single initialValue)
            : this(PlcRealType.Relative, name, initialValue)
        { }

        public PlcRealInfo(PlcIdentity identity, PlcName name)
            : this(PlcRealType.Of(identity), name)
        { }

        public PlcRealInfo(PlcIdentity identity, PlcName name, Single initialValue)
            : this(PlcRealType.Of(identity), name, initialValue)
        { }

        public PlcRealInfo(PlcRealType type, PlcName name)
            : this(type, name, 0f)
        { }

        public PlcRealInfo(PlcRealType type, PlcName name, Single initialValue)
            : base(type, name, initialValue)
        { }
        #endregion


        #region ---- Method Overrides ----

        /// <summary>
        /// An already absolute type returns this same instance; otherwise a new info is built on
        /// the type made absolute for the identity, keeping name and initial value.
        /// </summary>
        public override IPlcMemberInfo MakeAbsoluteMember(PlcIdentity identity)
        {
            ArgumentGuard.ValidateNotNull(identity, StringResolver.GetString(1596911728), false);
            if (this.Type.IsAbsolute)
                return this;

            PlcRealType type = (PlcRealType)this.Type.MakeAbsoluteType(identity);
            return new PlcRealInfo(type, this.Name, this.InitialValue);
        }

        protected override PlcMemberInfo RelocateCore(PlcType type)
        {
            // The cast requires the relocated type to be a PlcRealType.
            return new PlcRealInfo((PlcRealType)type, this.Name, this.InitialValue);
        }
        #endregion
    }
}
