using System;
using System.Diagnostics;
using WelveTia.Advanced;

namespace SyleTix.Advanced.MatLab
{
    /// <summary>
    /// Represents a PLC variable of type TIME_OF_DAY.
    /// </summary>
    internal sealed class TimeOfDayTag : PlcVariable<TimeSpan>
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="TimeOfDayTag" /> class and specifies it is
        /// linked to the input or output data of the CPU.
        /// </summary>
        /// <param name="blockName">
        /// The data block that is linked to the PLC variable. This can be 
        /// <see langword="null" /> to indicate that the variable is not linked to a data block.
        /// </param>
        public TimeOfDayTag(Address blockName)
            : this(blockName, MinValue)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="TimeOfDayTag" /> class and specifies it is
        /// linked to the input or output data of the CPU.
        /// </summary>
        /// <param name="dataType">The data type of the PLC variable.</param>
        public TimeOfDayTag(ql dataType)
            : this(dataType, MinValue)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="TimeOfDayTag" /> class and specifies it is
        /// linked to a data block.
        /// </summary>
        /// <param name="blockName">
        /// The data block that is linked to the PLC variable. This can be 
        /// <see langword="null" /> to indicate that the variable is not linked to a data block.
        /// </param>
        /// <param name="value">The value of the new PLC variable.</param>
        public TimeOfDayTag(Address blockName, TimeSpan value)
            : this(ql.ctt(blockName), value)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="TimeOfDayTag" /> class and specifies it is
        /// linked to to the input or output data of the CPU.
        /// </summary>
        /// <param name="dataType">The data type of the PLC variable.</param>
        /// <param name="value">The value of the new PLC variable.</param>
        public TimeOfDayTag(ql dataType, TimeSpan value)
            : base(dataType, value)
        {
            // The base constructor has already stored the value before this check runs, so an
            // out-of-range value throws only after the base object is built; the instance is then
            // discarded because construction fails.
            if (value < MinValue || value > MaxValue)
            {
                throw new ArgumentOutOfRangeException(StringResolver.GetString(1496443368));
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="TimeOfDayTag" /> class and specifies it is
        /// linked to a data block.
        /// </summary>
        /// <param name="blockName">
        /// The data block that is linked to the PLC variable. This can be 
        /// <see langword="null" /> to indicate that the variable is not linked to a data block.
        /// </param>
        /// <param name="variableName">
        /// The name of the PLC variable. This can't be <see langword="null" />.
        /// </param>
        public TimeOfDayTag(Address blockName, TagName variableName)
            : this(blockName, variableName, MinValue)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="TimeOfDayTag" /> class and specifies it is
        /// linked to the input or output data of the CPU.
        /// </summary>
        /// <param name="dataType">The data type of the PLC variable.</param>
        /// <param name="variableName">
        /// The name of the PLC variable. This can't be <see langword="null" />.
        /// </param>
        public TimeOfDayTag(ql dataType, TagName variableName)
            : this(dataType, variableName, MinValue)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="TimeOfDayTag" /> class and specifies it is
        /// linked to a data block. 
        /// </summary>
        /// <param name="blockName">
        /// The data block that is linked to the PLC variable. This can be 
        /// <see langword="null" /> to indicate that the variable is not linked to a data block.
        /// </param>
        /// <param name="variableName">
        /// The name of the PLC variable. This can't be <see langword="null" />.
        /// </param>
        /// <param name="value">The value of the PLC variable.</param>
        public TimeOfDayTag(Address blockName, TagName variableName, TimeSpan value)
            : this(ql.ctt(blockName), variableName, value)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="TimeOfDayTag" /> class and specifies it is
        /// linked to to the input or output data of the CPU.
        /// </summary>
        /// <param name="dataType">The data type of the PLC variable.</param>
        /// <param name="variableName">
        /// The name of the PLC variable. This can't be <see langword="null" />.
        /// </param>
        /// <param name="value">The value of the PLC variable.</param>
        public TimeOfDayTag(ql dataType, TagName variableName, TimeSpan value)
            : base(dataType, variableName, value)
        {
            // Same range rule as the unnamed overload: the bounds are inclusive, so MinValue and
            // MaxValue themselves are accepted.
            if (value < MinValue || value > MaxValue)
            {
                throw new ArgumentOutOfRangeException(StringResolver.GetString(1496443363));
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Represents the highest valid value of the PLC variable.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly TimeSpan MaxValue = ql.ctp;

        /// <summary>
        /// Represents the lowest valid value of the PLC variable.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly TimeSpan MinValue = ql.ctq;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the value of the PLC variable.
        /// </summary>
        /// <value>The value of the PLC variable.</value>
        /// <exception cref="System.ArgumentNullException">
        /// value is <see langword="null" />.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// value is less than <see cref="MinValue" /> or greater 
        /// than <see cref="MaxValue" />.
        /// </exception>
        public override TimeSpan Value
        {
            set
            {
                // The null check comes before the range check so that a null value reports
                // ArgumentNullException rather than failing inside the comparison.
                ArgumentGuard.aei(value, StringResolver.GetString(1496445213), false);

                // Bounds are inclusive on both ends, matching IsValidValue, so a value accepted by
                // one is accepted by the other.
                if (value < MinValue || value > MaxValue)
                {
                    throw new ArgumentOutOfRangeException(StringResolver.GetString(1496442902));
                }

                // The base setter runs only after both checks pass, so a rejected value leaves the
                // stored value unchanged.
                base.Value = value;
            }
            get { return base.Value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether an object is a valid value for the PLC variable.
        /// </summary>
        /// <param name="obj">The object to test.</param>
        /// <returns>
        /// <see langword="true" /> if the given object is valid for this PLC variable; 
        /// otherwise, <see langword="false" />.
        /// </returns>
        public override bool IsValidValue(object obj)
        {
            // The cast below depends on the base check having already confirmed that obj is a
            // TimeSpan; the range is tested only when that check succeeds.
            bool isValid = base.IsValidValue(obj);
            if (isValid)
            {
                var timeSpan = (TimeSpan)obj;
                // Uses the same inclusive bounds as the Value setter.
                isValid = (timeSpan >= MinValue) && (timeSpan <= MaxValue);
            }
            return isValid;
        }

        /// <summary>
        /// Reads the value of the PLC variable from the PLC.
        /// </summary>
        /// <param name="connection">The connection to read from.</param>
        /// <returns>The value of the PLC variable read from the PLC.</returns>
        /// <exception cref="ArgumentNullException">connection is <see langword="null" />.</exception>
        /// <exception cref="Advanced.PlcException">The underlying system call failed.</exception>
        protected override TimeSpan ReadFromDevice(PlcDeviceConnection connection)
        {
            // Assigning through Value rather than the base runs the range check on the value read
            // from the device, so a value outside MinValue to MaxValue throws here instead of
            // being stored.
            Value = connection.ReadTimeOfDay((ql)this.Type);
            return Value;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="IPlcVariable" /> class and specifies 
        /// it is linked to the input or output data of the CPU and has the same 
        /// type as this PLC variable.
        /// </summary>
        /// <param name="dataBlock">The data block that represents the input/output data of the CPU.</param>
        /// <returns>A new instance of <see cref="IPlcVariable" /> class.</returns>
        protected override IPlcVariable CreateCopy(Connection dataBlock)
        {
            // The copy keeps this variable's name and current value but is linked to the given
            // block; it goes through the range-checked constructor.
            return new TimeOfDayTag((Address)dataBlock, Name, Value);
        }

        /// <summary>
        /// Writes the given value of the PLC variable to the PLC.
        /// </summary>
        /// <param name="connection">The connection to write to.</param>
        /// <param name="newValue">The new value to write.</param>
        /// <exception cref="ArgumentNullException">
        /// connection or newValue is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Range check failed, probably because value is invalid for the variable.
        /// </exception>
        /// <exception cref="Advanced.PlcException">The underlying system call failed.</exception>
        protected override void WriteToDevice(PlcDeviceConnection connection, TimeSpan newValue)
        {
            // The device write happens first; Value is updated only if the write returns without
            // throwing, so a failed write leaves the local value unchanged.
            connection.WriteTimeOfDay((ql)this.Type, newValue);
            // Assigning through Value range-checks newValue as well, but only after it has already
            // been written to the device.
            Value = newValue;
        }

        #endregion
    }
}
