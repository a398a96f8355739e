/*
 * Moves string values between one raw buffer field and callbacks, and accepts only types whose
 * code is String. Construction fills the buffer through an address-based callback, and each later
 * read passes the same buffer by reference.
 */
namespace PlcAccess {
	using System;
	using WelveTia.Advanced;
	internal sealed class PlcStringAccessor<T0, T1> : PlcValueBase<T0, T1> {

		T0 rawValue;

		public PlcStringAccessor(PlcType type) : base(type) {
			rawValue = default(T0);
			if (GetPlcType().TypeCode == PlcTypeCode.String) {
				ReadAt<string>(WriteString);
				return;
			}
			throw new NotSupportedException();
		}

		public override T1 ReadValue2() {
			if (GetPlcType().TypeCode == PlcTypeCode.String) {
				// The casts through object need T0 and T1 to accept string values at runtime, or
				// an InvalidCastException is raised.
				T1 val = (T1)(object)Read<string, string>(ReadString);
				if (val != null) {
					return val;
				}
				// A null result comes back as an empty string, so callers never see null here.
				return (T1)(object)string.Empty;
			}
			return default(T1);
		}

		TResultData Read<TRawData, TResultData>(ReadCallback<TRawData> callback) {
			return Read(callback, (TRawData raw) => (TResultData)(object)raw);
		}

		TResultData Read<TRawData, TResultData>(ReadCallback<TRawData> callback, Func<TRawData, TResultData> converter) {
			TRawData raw = (TRawData)(object)rawValue;
			callback.Invoke(ref raw);
			rawValue = (T0)(object)raw;
			return converter(raw);
		}

		void ReadAt<TRawData>(ReadAtAddressCallback<TRawData> callback) {
			PlcAddress address = GetPlcType().Address;
			TRawData raw = (TRawData)(object)rawValue;
			// An operand number of -1 is sent as 0. For example, operand -1, byte 4 and length 10
			// are passed as 0, 4 and 10.
			callback.Invoke(DataTypeNames.ToChar(address.OperandType), (address.OperandNumber == -1) ? 0 : address.OperandNumber, address.ByteNumber, base.GetPlcType().Length, ref raw);
			rawValue = (T0)(object)raw;
		}

		delegate int ReadCallback<TValue>(ref TValue value);

		delegate int ReadAtAddressCallback<TValue>(char area, int dbNumber, int byteNumber, int length, ref TValue value);
	}
}
