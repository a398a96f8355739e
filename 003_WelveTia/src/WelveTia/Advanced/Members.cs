using System;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Provides basic information about STEP 7 DATE_TIME.
    /// </summary>
    public class PlcDateTimeInfo : PlcValueInfo<DateTime>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlcDateTimeInfo"/>
        /// class using the DATE_TIME type of the absolute data block by default and the specified key name.
        /// </summary>
        /// <param name="name">The key name.</param>
        public PlcDateTimeInfo(PlcName name) :
            this(name, PlcDateTimeType.MinValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcDateTimeInfo"/>
        /// class using the DATE_TIME type of the absolute data block by default
        /// and the specified key name and initial value.
        /// </summary>
        /// <param name="name">The key name.</param>
        /// <param name="initialValue">
        /// The value used for initialization of PLC data.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">The <paramref name="initialValue" /> is not in the range.</exception>
        public PlcDateTimeInfo(PlcName name, DateTime initialValue) :
            this(PlcDateTimeType.Relative, name, initialValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcDateTimeInfo"/>
        /// class using the DATE_TIME type of a PLC data block and the specified identity and key name.
        /// </summary>
        /// <param name="identity">
        /// The identity that represents the location of a PLC data block.
        /// </param>
        /// <param name="name">The key name.</param>
        public PlcDateTimeInfo(PlcIdentity identity, PlcName name) :
            this(PlcDateTimeType.Of(identity), name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcDateTimeInfo"/>
        /// class using the DATE_TIME type of a PLC data block
        /// and the specified identity, key name and initial value.
        /// </summary>
        /// <param name="identity">
        /// The identity that represents the location of a PLC data block.
        /// </param>
        /// <param name="name">The key name.</param>
        /// <param name="initialValue">
        /// The value used for initialization of PLC data.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">The <paramref name="initialValue" /> is not in the range.</exception>
        public PlcDateTimeInfo(PlcIdentity identity, PlcName name, DateTime initialValue) :
            this(PlcDateTimeType.Of(identity), name, initialValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcDateTimeInfo"/>
        /// class using the specified data type and key name.
        /// If the specified data type is relative, the DATE_TIME type of
        /// the absolute data block is used automatically.
        /// </summary>
        /// <param name="type">The data type of the value.</param>
        /// <param name="name">The key name.</param>
        public PlcDateTimeInfo(PlcDateTimeType type, PlcName name) :
            this(type, name, PlcDateTimeType.MinValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcDateTimeInfo"/>
        /// class using the specified data type, key name and initial value.
        /// If the specified data type is relative, the DATE_TIME type of
        /// the absolute data block is used automatically.
        /// </summary>
        /// <param name="type">The data type of the value.</param>
        /// <param name="name">The key name.</param>
        /// <param name="initialValue">
        /// The value used for initialization of PLC data.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">The <paramref name="initialValue" /> is not in the range.</exception>
        public PlcDateTimeInfo(PlcDateTimeType type, PlcName name, DateTime initialValue) :
            base(type, name, initialValue)
        {
            // The range check runs only after the base constructor has already received the value,
            // so an out-of-range value reaches the base before this throws. The bounds are
            // inclusive: MinValue and MaxValue themselves are accepted, and every overload without
            // an initial value passes MinValue, which always passes this check.
            if (initialValue < PlcDateTimeType.MinValue ||
                initialValue > PlcDateTimeType.MaxValue)
                throw new ArgumentOutOfRangeException(nameof(initialValue));
        }

        /// <inheritdoc/>
        public override IPlcMemberInfo MakeAbsoluteMember(PlcIdentity identity)
        {
            // The identity is validated before the absolute check, so an identity that fails the
            // guard is rejected even when this member is already absolute and would otherwise be
            // returned unchanged.
            ArgumentGuard.ValidateNotNull(identity, nameof(identity), false);
            // An absolute member is returned as the same instance, not a copy, so callers cannot
            // rely on getting a new object; the identity is ignored in this case and the member
            // keeps its existing data block.
            if (Type.IsAbsolute) return this;
            // The cast assumes MakeAbsoluteType returns a PlcDateTimeType for this type; the name
            // and initial value are carried over, and the constructor checks the initial value
            // against the range again.
            return new PlcDateTimeInfo((PlcDateTimeType)Type.MakeAbsoluteType(identity), Name, InitialValue);
        }

        #region PlcMemberInfo

        /// <inheritdoc/>
        protected override PlcMemberInfo RelocateCore(PlcType type)
        {
            // The cast throws InvalidCastException if the base passes a type other than
            // PlcDateTimeType. A new instance is built rather than changing this one, so the
            // original member keeps its location; the initial value is checked against the range
            // again.
            return new PlcDateTimeInfo((PlcDateTimeType)type, Name, InitialValue);
        }

        #endregion
    }

    /// <summary>
    /// Provides basic information about STEP 7 DATE_AND_TIME_LONG.
    /// </summary>
    public class PlcDateTimeLongInfo : PlcValueInfo<DateTime>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlcDateTimeLongInfo"/>
        /// class using the DATE_AND_TIME_LONG type of the absolute data block by default and the specified key name.
        /// </summary>
        /// <param name="name">The key name.</param>
        public PlcDateTimeLongInfo(PlcName name) :
            this(name, PlcDateTimeLongType.MinValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcDateTimeLongInfo"/>
        /// class using the DATE_AND_TIME_LONG type of the absolute data block by default
        /// and the specified key name and initial value.
        /// </summary>
        /// <param name="name">The key name.</param>
        /// <param name="initialValue">
        /// The value used for initialization of PLC data.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">The <paramref name="initialValue" /> is not in the range.</exception>
        public PlcDateTimeLongInfo(PlcName name, DateTime initialValue) :
            this(PlcDateTimeLongType.Relative, name, initialValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcDateTimeLongInfo"/>
        /// class using the DATE_AND_TIME_LONG type of a PLC data block and the specified identity and key name.
        /// </summary>
        /// <param name="identity">
        /// The identity that represents the location of a PLC data block.
        /// </param>
        /// <param name="name">The key name.</param>
        public PlcDateTimeLongInfo(PlcIdentity identity, PlcName name) :
            this(PlcDateTimeLongType.Of(identity), name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcDateTimeLongInfo"/>
        /// class using the DATE_AND_TIME_LONG type of a PLC data block
        /// and the specified identity, key name and initial value.
        /// </summary>
        /// <param name="identity">
        /// The identity that represents the location of a PLC data block.
        /// </param>
        /// <param name="name">The key name.</param>
        /// <param name="initialValue">
        /// The value used for initialization of PLC data.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">The <paramref name="initialValue" /> is not in the range.</exception>
        public PlcDateTimeLongInfo(PlcIdentity identity, PlcName name, DateTime initialValue) :
            this(PlcDateTimeLongType.Of(identity), name, initialValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcDateTimeLongInfo"/>
        /// class using the specified data type and key name.
        /// If the specified data type is relative, the DATE_AND_TIME_LONG type of
        /// the absolute data block is used automatically.
        /// </summary>
        /// <param name="type">The data type of the value.</param>
        /// <param name="name">The key name.</param>
        public PlcDateTimeLongInfo(PlcDateTimeLongType type, PlcName name) :
            this(type, name, PlcDateTimeLongType.MinValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcDateTimeLongInfo"/>
        /// class using the specified data type, key name and initial value.
        /// If the specified data type is relative, the DATE_AND_TIME_LONG type of
        /// the absolute data block is used automatically.
        /// </summary>
        /// <param name="type">The data type of the value.</param>
        /// <param name="name">The key name.</param>
        /// <param name="initialValue">
        /// The value used for initialization of PLC data.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">The <paramref name="initialValue" /> is not in the range.</exception>
        public PlcDateTimeLongInfo(PlcDateTimeLongType type, PlcName name, DateTime initialValue) :
            base(type, name, initialValue)
        {
            // The range check runs only after the base constructor has already received the value,
            // so an out-of-range value reaches the base before this throws. The bounds are
            // inclusive on both ends, and the overloads without an initial value pass
            // PlcDateTimeLongType.MinValue, which always passes. These bounds are separate from
            // the DATE_TIME bounds, so a value accepted by one info class can be rejected by the
            // other.
            if (initialValue < PlcDateTimeLongType.MinValue ||
                initialValue > PlcDateTimeLongType.MaxValue)
                throw new ArgumentOutOfRangeException(nameof(initialValue));
        }

        /// <inheritdoc/>
        public override IPlcMemberInfo MakeAbsoluteMember(PlcIdentity identity)
        {
            // The identity is validated before the absolute check, so a rejected identity throws
            // even when this member is already absolute.
            ArgumentGuard.ValidateNotNull(identity, nameof(identity), false);
            // An absolute member is returned as the same instance and keeps its own data block;
            // the passed identity has no effect here.
            if (Type.IsAbsolute) return this;
            // The cast assumes MakeAbsoluteType returns a PlcDateTimeLongType for this type; name
            // and initial value are kept, and the constructor repeats the range check.
            return new PlcDateTimeLongInfo((PlcDateTimeLongType)Type.MakeAbsoluteType(identity), Name, InitialValue);
        }

        #region PlcMemberInfo

        /// <inheritdoc/>
        protected override PlcMemberInfo RelocateCore(PlcType type)
        {
            // The cast throws InvalidCastException unless the type is a PlcDateTimeLongType.
            // Relocation always yields a new instance with the same name and initial value, and
            // leaves this member unchanged.
            return new PlcDateTimeLongInfo((PlcDateTimeLongType)type, Name, InitialValue);
        }

        #endregion
    }
}
