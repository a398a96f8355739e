/*
 * Represents an address range in the PLC that holds no value: a placeholder of type Empty whose
 * reads yield null and whose writes do nothing. The public constructors validate the address and
 * length and build the Empty type from them, while the private constructor supplies a fresh status
 * for each instance. Relocation never changes an instance. Every Relocate overload funnels into
 * one that builds a new PlcNull at the offset or given address with the same length. Device and
 * connection arguments are still checked, so a null target is rejected.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace WelveTia.Advanced
{
    public sealed class PlcNull : IPlcValue, IPlcSymbol, IPlcEntity, IPlcStatusProvider, IPlcRelocatable<IPlcValue>, IPlcRelocatable, ISupportInitialize
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Description;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcName _Name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcStatus _Status;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private object _Tag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcType _Type;

        /// <summary>
        /// Defaults to a length of 1.
        /// </summary>
        public PlcNull(PlcAddress address)
            : this(address, 1)
        {
        }

        /// <summary>
        /// Runs the private constructor first, so _Status exists before validation. The length must
        /// lie between 1 and int.MaxValue.
        /// </summary>
        public PlcNull(PlcAddress address, int length)
            : this()
        {
            ArgumentGuard.ValidateNotNull(address, nameof(address), false);
            ArgumentGuard.ValidateInRange<int>(length, nameof(length), 1, int.MaxValue);

            _Name = default(PlcName);

            // Address and length are held only in _Type, and Relocate reads them back from there.
            _Type = PlcType.Of(PlcTypeCode.Empty, typeof(void), address, length);
        }

        private PlcNull()
        {
            _Status = new PlcStatus();
        }

        /// <summary>
        /// Handlers are discarded because the value never changes, so subscribing keeps no
        /// reference to the subscriber.
        /// </summary>
        event ValueChangedEventHandler IPlcValue.Changed
        {
            add
            {
            }
            remove
            {
            }
        }

        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
            }
        }

        public PlcName Name
        {
            get
            {
                return _Name;
            }
        }

        /// <summary>
        /// Exposed only through the interface. The status is never reassigned after construction,
        /// so it keeps whatever the parameterless PlcStatus constructor sets.
        /// </summary>
        PlcStatus IPlcStatusProvider.Status
        {
            get
            {
                return _Status;
            }
        }

        public object Tag
        {
            get
            {
                return _Tag;
            }
            set
            {
                _Tag = value;
            }
        }

        public PlcType Type
        {
            get
            {
                return _Type;
            }
        }

        object IPlcValue.Value
        {
            get
            {
                return null;
            }
            set
            {
                //Set nothing
            }
        }

        void ISupportInitialize.BeginInit()
        {
            //Intentionally left empty.
        }

        void ISupportInitialize.EndInit()
        {
            //Intentionally left empty.
        }

        object IPlcValue.GetValue(IPlcDevice plc)
        {
            ArgumentGuard.ValidateNotNull(plc, nameof(plc), false);

            return null;
        }

        object IPlcValue.GetValue(PlcDeviceConnection plcConnection)
        {
            ArgumentGuard.ValidateNotNull(plcConnection, nameof(plcConnection), false);

            return null;
        }

        /// <summary>
        /// Only null counts as valid, which matches the null that every read returns.
        /// </summary>
        public bool IsValidType(object value)
        {
            return value == null;
        }

        public bool IsValidValue(object value)
        {
            return value == null;
        }

        /// <summary>
        /// Missing offsets are filled with zero. For example, Relocate(5) becomes Relocate(5, 0)
        /// and then Relocate(5, 0, 0), which offsets the current address by 5, 0 and 0.
        /// </summary>
        public IPlcValue Relocate(int operandNumber)
        {
            return Relocate(operandNumber, 0);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(int operandNumber)
        {
            return Relocate(operandNumber);
        }

        public IPlcValue Relocate(int operandNumber, int byteNumber)
        {
            return Relocate(operandNumber, byteNumber, 0);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(int operandNumber, int byteNumber)
        {
            return Relocate(operandNumber, byteNumber);
        }

        public IPlcValue Relocate(int operandNumber, int byteNumber, int bitNumber)
        {
            // The length is carried over, so the relocated placeholder covers the same span.
            return new PlcNull(_Type.Address.Offset(operandNumber, byteNumber, bitNumber), _Type.Length);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(int operandNumber, int byteNumber, int bitNumber)
        {
            return Relocate(operandNumber, byteNumber, bitNumber);
        }

        /// <summary>
        /// Uses the given address directly instead of an offset, while keeping the current length.
        /// </summary>
        public IPlcValue Relocate(PlcAddress address)
        {
            ArgumentGuard.ValidateNotNull(address, nameof(address), false);

            return new PlcNull(address, _Type.Length);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(PlcAddress address)
        {
            return Relocate(address);
        }

        /// <summary>
        /// The write methods only validate their target. Nothing is sent, and any supplied value is
        /// ignored.
        /// </summary>
        void IPlcValue.SetValue(IPlcDevice plc)
        {
            ArgumentGuard.ValidateNotNull(plc, nameof(plc), false);
        }

        void IPlcValue.SetValue(IPlcDevice plc, object value)
        {
            ArgumentGuard.ValidateNotNull(plc, nameof(plc), false);
        }

        void IPlcValue.SetValue(PlcDeviceConnection plcConnection)
        {
            ArgumentGuard.ValidateNotNull(plcConnection, nameof(plcConnection), false);
        }

        void IPlcValue.SetValue(PlcDeviceConnection plcConnection, object value)
        {
            ArgumentGuard.ValidateNotNull(plcConnection, nameof(plcConnection), false);
        }

        public override string ToString()
        {
            return String.Empty;
        }

        public void ValidateValue(object value)
        {
        }
    }
}
