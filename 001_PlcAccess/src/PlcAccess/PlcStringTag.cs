/*
 * Holds a string-typed value that mirrors each assignment to raw controller memory through the Q
 * callback. It is built from the type's operand type, operand number and byte number.
 */
using System;
using WelveTia.Advanced;

namespace PlcAccess
{
	internal sealed class PlcStringTag<T0, T1> : TypedValue<T0, T1>
	{
		public PlcStringTag(PlcType type, T1 value) : base(type, value)
		{
			// Any type code other than String is refused with NotSupportedException before a value
			// is stored.
			if(GetPlcType().TypeCode == PlcTypeCode.String)
			{
				ReadRaw<string>(Q);
			}
			else
			{
				throw new NotSupportedException();
			}

			SetValue(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override object GetValue()
		{
			return base.GetValue();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void SetValue(object value)
		{
			if(GetPlcType().TypeCode == PlcTypeCode.String)
			{
				// A non-string, non-null value throws InvalidCastException here, before the raw
				// write or the base store.
				var t = (string) value;
				WriteRaw<string>(Q, t);
			}
			base.SetValue(value);
		}

		private delegate int WriteRawCallback<TRawData>(char operandType, int operandNumber, int byteNumber, TRawData value);
		private void WriteRaw<TRawData>(WriteRawCallback<TRawData> dashcode, TRawData value)
		{
			var address = GetPlcType().Address;
			var rawValue = value;

			// An operand number of -1 is sent as 0, so an address without a block number maps to
			// operand number 0.
			dashcode(DataTypeNames.ToChar(address.OperandType), address.OperandNumber == -1 ? 0 : address.OperandNumber, address.ByteNumber, rawValue);
		}

		private delegate int ReadRawCallback<TRawData>(char operandType, int operandNumber, int byteNumber, TRawData value);
		private void ReadRaw<TRawData>(ReadRawCallback<TRawData> dashcode)
		{
			var address = GetPlcType().Address;
			var rawValue = default(TRawData);
			dashcode(DataTypeNames.ToChar(address.OperandType), address.OperandNumber == -1 ? 0 : address.OperandNumber, address.ByteNumber, rawValue);
		}
	}
}
