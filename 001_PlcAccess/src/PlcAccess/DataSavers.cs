/*
 * Provides the helpers a controller data-exchange layer leans on: a change notice that pairs a
 * variable with its old and new value, a compiled regular expression for operand addresses, a
 * reader that copies a typed array out of controller memory, reflection-backed field variables, a
 * read-only tag list, string formatting shortcuts and fixed timeout ranges. PlcArrayReader is the
 * busiest part: its constructor picks a load routine from the type code and fills a private
 * buffer, and ReadValue2 later refreshes that same buffer and converts it into the result array.
 * The other types share no state and need no call order beyond their constructors.
 */
namespace PlcAccess
{
	using System;
	using System.Collections.ObjectModel;
	using System.Diagnostics;
	using System.Reflection;
	using System.Runtime.Serialization;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Carries one change notice; the old and new values go to ContextBase, and this class adds
	/// only the variable they belong to.
	/// </summary>
	internal sealed class VariableHandle : ContextBase
	{
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PlcVariableBase variable;

        public VariableHandle(PlcVariableBase variable, object oldValue, object newValue) : base(oldValue, newValue)
		{
			// The variable is checked before it is stored, so GetVariable returns exactly what was
			// passed here.
			Guard2.EnsureNotNull((object)variable, StringResources.GetString(-1445222812), false);
			this.SetVariable(variable);
		}

		public PlcVariableBase GetVariable()
		{
			return variable;
		}

		private void SetVariable(PlcVariableBase value)
		{
			variable = value;
		}
	}

	[Serializable]
	internal sealed class PlcAddressRegex2 : Regex
	{
		/// <summary>
		/// The base constructor runs before this body, so the pattern has to come from a static
		/// builder that takes mode as a parameter instead of reading the field.
		/// </summary>
		public PlcAddressRegex2(AccessMode2 mode) : base(PlcAddressRegex2.BuildPattern(mode), GetOptions())
		{
			this.mode = mode;
		}

		/// <summary>
		/// Deserialization restores only the Regex state, so mode keeps its default value here and
		/// GetMode reports that default.
		/// </summary>
		private PlcAddressRegex2(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

        public AccessMode2 GetMode()
		{
			return this.mode;
		}

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private AccessMode2 mode;

        /// <summary>
        /// The five shared fragments below are inserted unchanged into both patterns that
        /// BuildPattern can return.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly string SuffixPattern = StringResources.GetString(-1445219838);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly string ValuePattern = StringResources.GetString(-1445219822);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly string AreaPattern = StringResources.GetString(-1445219795);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly string NumberPattern = StringResources.GetString(-1445219783);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly string OffsetPattern = StringResources.GetString(-1445219765);

		/// <summary>
		/// IgnorePatternWhitespace makes the engine skip unescaped spaces in the assembled pattern
		/// and treat # as a comment start, so literal spaces or hashes in any fragment must be
		/// escaped; Compiled trades a slower first construction for faster matching.
		/// </summary>
		private static global::System.Text.RegularExpressions.RegexOptions GetOptions()
		{
			return global::System.Text.RegularExpressions.RegexOptions.IgnoreCase | global::System.Text.RegularExpressions.RegexOptions.Compiled | global::System.Text.RegularExpressions.RegexOptions.Singleline | global::System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace;
		}

		/// <summary>
		/// Both branches join the same pieces in the same order: a prefix, the area and two number
		/// patterns, a first list of nine alternatives, the offset pattern, a second list of five,
		/// then the value and suffix patterns. Mode changes only five of the nine entries in the
		/// first list; the second list is identical in both.
		/// </summary>
		private static string BuildPattern(AccessMode2 mode)
		{
			if (mode == default(AccessMode2))
			{
				return StringResources.GetString(-1445219618) + AreaPattern + StringResources.GetString(-1445219597) + NumberPattern + StringResources.GetString(-1445219568) + NumberPattern + StringResources.GetString(-1445219552) + string.Join(StringResources.GetString(-1445219541), new string[]
				{
					StringResources.GetString(-1445219533),
					StringResources.GetString(-1445219525),
					StringResources.GetString(-1445219518),
					StringResources.GetString(-1445219510),
					StringResources.GetString(-1445219502),
					StringResources.GetString(-1445219494),
					StringResources.GetString(-1445219486),
					StringResources.GetString(-1445219467),
					StringResources.GetString(-1445219460)
				}) + StringResources.GetString(-1445219452) + OffsetPattern + StringResources.GetString(-1445219552) + string.Join(StringResources.GetString(-1445219541), new string[]
				{
					StringResources.GetString(-1445219439),
					StringResources.GetString(-1445219431),
					StringResources.GetString(-1445219423),
					StringResources.GetString(-1445219415),
					StringResources.GetString(-1445219502)
				}) + StringResources.GetString(-1445219407) + ValuePattern + StringResources.GetString(-1445219390) + SuffixPattern + StringResources.GetString(-1445219358);
			}
			return StringResources.GetString(-1445219618) + AreaPattern + StringResources.GetString(-1445219597) + NumberPattern + StringResources.GetString(-1445219568) + NumberPattern + StringResources.GetString(-1445219552) + string.Join(StringResources.GetString(-1445219541), new string[]
			{
				StringResources.GetString(-1445219332),
				StringResources.GetString(-1445219525),
				StringResources.GetString(-1445219518),
				StringResources.GetString(-1445217276),
				StringResources.GetString(-1445219502),
				StringResources.GetString(-1445217268),
				StringResources.GetString(-1445217260),
				StringResources.GetString(-1445217249),
				StringResources.GetString(-1445219460)
			}) + StringResources.GetString(-1445219452) + OffsetPattern + StringResources.GetString(-1445219552) + string.Join(StringResources.GetString(-1445219541), new string[]
			{
				StringResources.GetString(-1445219439),
				StringResources.GetString(-1445219431),
				StringResources.GetString(-1445219423),
				StringResources.GetString(-1445219415),
				StringResources.GetString(-1445219502)
			}) + StringResources.GetString(-1445219407) + ValuePattern + StringResources.GetString(-1445219390) + SuffixPattern + StringResources.GetString(-1445219358);
		}
	}

    /// <summary>
    /// T0 is the raw element type held in the buffer and T1 the element type returned to callers.
    /// For every type code except Bool the two must be the very same type as the one the code
    /// selects, because the array and element casts below go through object and fail at run time
    /// otherwise.
    /// </summary>
    internal sealed class PlcArrayReader<T0, T1> : PlcValueBase<T0[], T1[]>
	{
		public PlcArrayReader(WelveTia.Advanced.PlcType type) : base(type)
		{
			// The buffer is sized once from GetCount and reused by every later read, so its length
			// fixes the element count for the life of the reader.
			data = new T0[this.GetCount()];
			PlcTypeCode typeCode = this.GetPlcType().TypeCode;
			if (typeCode == PlcTypeCode.Bool)
			{
				// Bool is the only code read through the bit routine, because it also needs the
				// bit number within the start byte.
				this.LoadBits<byte>(new PlcArrayReader<T0, T1>.ReadBitsDelegate<byte>(this.StoreByteArray));
				return;
			}
			if (typeCode == PlcTypeCode.Byte)
			{
				this.LoadBytes<byte>(new PlcArrayReader<T0, T1>.ReadBytesDelegate<byte>(this.WriteByteArray));
				return;
			}
			if (typeCode == PlcTypeCode.Char)
			{
				this.LoadBytes<char>(new PlcArrayReader<T0, T1>.ReadBytesDelegate<char>(this.WriteCharArray));
				return;
			}
			if (typeCode == PlcTypeCode.Double)
			{
				this.LoadBytes<double>(new PlcArrayReader<T0, T1>.ReadBytesDelegate<double>(this.WriteDoubleArrayLooped));
				return;
			}
			if (typeCode == PlcTypeCode.Int)
			{
				this.LoadBytes<short>(new PlcArrayReader<T0, T1>.ReadBytesDelegate<short>(this.WriteInt16ArrayIndexed));
				return;
			}
			if (typeCode == PlcTypeCode.DInt)
			{
				this.LoadBytes<int>(new PlcArrayReader<T0, T1>.ReadBytesDelegate<int>(this.WriteInt32ArraySliced));
				return;
			}
			if (typeCode == PlcTypeCode.LInt)
			{
				this.LoadBytes<long>(new PlcArrayReader<T0, T1>.ReadBytesDelegate<long>(this.WriteInt64Array));
				return;
			}
			if (typeCode == PlcTypeCode.Real)
			{
				this.LoadBytes<float>(new PlcArrayReader<T0, T1>.ReadBytesDelegate<float>(this.WriteSingleArrayLooped));
				return;
			}
			if (typeCode == PlcTypeCode.LReal)
			{
				this.LoadBytes<double>(new PlcArrayReader<T0, T1>.ReadBytesDelegate<double>(this.WriteDoubleArrayTyped));
				return;
			}
			if (typeCode == PlcTypeCode.Word)
			{
				this.LoadBytes<ushort>(new PlcArrayReader<T0, T1>.ReadBytesDelegate<ushort>(this.WriteUInt16ArrayMapped));
				return;
			}
			if (typeCode == PlcTypeCode.DWord)
			{
				this.LoadBytes<uint>(new PlcArrayReader<T0, T1>.ReadBytesDelegate<uint>(this.WriteUInt32ArraySliced));
				return;
			}
			if (typeCode == PlcTypeCode.LWord)
			{
				this.LoadBytes<ulong>(new PlcArrayReader<T0, T1>.ReadBytesDelegate<ulong>(this.WriteUInt64Array));
				return;
			}
			// Any type code not listed stops construction here, so an instance always starts with
			// a buffer the chosen routine has filled.
			throw new System.NotSupportedException();
		}

        /// <summary>
        /// Each branch hands the matching buffer routine to ReadAndCast, which keeps elements
        /// unchanged. Bool instead maps each raw byte to true when it is above zero, so bytes 0, 1
        /// and 7 become false, true and true. The converter delegate is built on first use and kept
        /// in a static field.
        /// </summary>
        public override T1[] ReadValue2()
		{
			PlcTypeCode typeCode = this.GetPlcType().TypeCode;
			if (typeCode == PlcTypeCode.Bool)
			{
				return (T1[])(object)this.ReadAndConvert<byte, bool>(new PlcArrayReader<T0, T1>.ArrayOperationDelegate<byte>(this.ReadByteArray), PlcArrayReader<T0, T1>.ByteToBoolConverter.Converter ?? (PlcArrayReader<T0, T1>.ByteToBoolConverter.Converter = new global::System.Func<byte, bool>(PlcArrayReader<T0, T1>.ByteToBoolConverter.Instance.ToBool)));
			}
			if (typeCode == PlcTypeCode.Byte)
			{
				return (T1[])(object)this.ReadAndCast<byte, byte>(new PlcArrayReader<T0, T1>.ArrayOperationDelegate<byte>(this.ReadByteArray));
			}
			if (typeCode == PlcTypeCode.Char)
			{
				return (T1[])(object)this.ReadAndCast<char, char>(new PlcArrayReader<T0, T1>.ArrayOperationDelegate<char>(this.ReadCharArray));
			}
			if (typeCode == PlcTypeCode.Double)
			{
				return (T1[])(object)this.ReadAndCast<double, double>(new PlcArrayReader<T0, T1>.ArrayOperationDelegate<double>(this.ReadDoubleArray));
			}
			if (typeCode == PlcTypeCode.Int)
			{
				return (T1[])(object)this.ReadAndCast<short, short>(new PlcArrayReader<T0, T1>.ArrayOperationDelegate<short>(this.ReadInt16Array));
			}
			if (typeCode == PlcTypeCode.DInt)
			{
				return (T1[])(object)this.ReadAndCast<int, int>(new PlcArrayReader<T0, T1>.ArrayOperationDelegate<int>(GetData));
			}
			if (typeCode == PlcTypeCode.LInt)
			{
				return (T1[])(object)this.ReadAndCast<long, long>(new PlcArrayReader<T0, T1>.ArrayOperationDelegate<long>(this.ReadInt64Array));
			}
			if (typeCode == PlcTypeCode.Real)
			{
				return (T1[])(object)this.ReadAndCast<float, float>(new PlcArrayReader<T0, T1>.ArrayOperationDelegate<float>(this.ReadSingleArray));
			}
			if (typeCode == PlcTypeCode.LReal)
			{
				return (T1[])(object)this.ReadAndCast<double, double>(new PlcArrayReader<T0, T1>.ArrayOperationDelegate<double>(this.ReadDoubleArray));
			}
			if (typeCode == PlcTypeCode.Word)
			{
				return (T1[])(object)this.ReadAndCast<ushort, ushort>(new PlcArrayReader<T0, T1>.ArrayOperationDelegate<ushort>(this.ReadUInt16Array));
			}
			if (typeCode == PlcTypeCode.DWord)
			{
				return (T1[])(object)this.ReadAndCast<uint, uint>(new PlcArrayReader<T0, T1>.ArrayOperationDelegate<uint>(this.ReadUInt32Array));
			}
			if (typeCode == PlcTypeCode.LWord)
			{
				return (T1[])(object)this.ReadAndCast<ulong, ulong>(new PlcArrayReader<T0, T1>.ArrayOperationDelegate<ulong>(this.ReadUInt64Array));
			}
			// A type code with no branch gives null instead of an array.
			return null;
		}

		/// <summary>
		/// The identity converter is cached per type pair in CastConverter's static field, so each
		/// TRawData and TResultData combination allocates its delegate only once.
		/// </summary>
		private TResultData[] ReadAndCast<TRawData, TResultData>(PlcArrayReader<T0, T1>.ArrayOperationDelegate<TRawData> operation)
		{
			return this.ReadAndConvert<TRawData, TResultData>(operation, PlcArrayReader<T0, T1>.CastConverter<TRawData, TResultData>.Converter ?? (PlcArrayReader<T0, T1>.CastConverter<TRawData, TResultData>.Converter = new global::System.Func<TRawData, TResultData>(PlcArrayReader<T0, T1>.CastConverter<TRawData, TResultData>.Instance.Cast)));
		}

		/// <summary>
		/// The routine refreshes the shared buffer in place, and the buffer is stored back before
		/// conversion so later reads see it. Array.ConvertAll then builds a new array of the same
		/// length, so callers never hold the internal buffer. The routine's int result is
		/// discarded.
		/// </summary>
		private TResultData[] ReadAndConvert<TRawData, TResultData>(PlcArrayReader<T0, T1>.ArrayOperationDelegate<TRawData> operation, global::System.Func<TRawData, TResultData> converter)
		{
			PlcArrayReader<T0,T1>.ConverterInvoker<TRawData,TResultData> invoker = new PlcArrayReader<T0,T1>.ConverterInvoker<TRawData,TResultData>();
			invoker.converter = converter;
			TRawData[] buffer = (TRawData[])(object)data;
			operation(buffer);
			data = (T0[])(object)buffer;
			return Array.ConvertAll<TRawData, TResultData>(buffer, new global::System.Converter<TRawData, TResultData>(invoker.Convert));
		}

		private void LoadBytes<TRawData>(PlcArrayReader<T0, T1>.ReadBytesDelegate<TRawData> read)
		{
			WelveTia.Advanced.PlcAddress address = this.GetPlcType().Address;
			TRawData[] buffer = (TRawData[])(object)data;
			// An operand number of -1 is sent as 0, so addresses without their own number still
			// give the read routine a valid block argument. The count passed is the buffer length
			// set in the constructor.
			read(DataTypeNames.ToChar(address.OperandType), (address.OperandNumber == -1) ? 0 : address.OperandNumber, address.ByteNumber, buffer.Length, buffer);
			data = (T0[])(object)buffer;
		}

		private void LoadBits<TRawData>(PlcArrayReader<T0, T1>.ReadBitsDelegate<TRawData> read)
		{
			WelveTia.Advanced.PlcAddress address = this.GetPlcType().Address;
			TRawData[] buffer = (TRawData[])(object)data;
			// Same mapping as LoadBytes, with the address's bit number added so a bit array can
			// start partway into a byte.
			read(DataTypeNames.ToChar(address.OperandType), (address.OperandNumber == -1) ? 0 : address.OperandNumber, address.ByteNumber, address.BitNumber, buffer.Length, buffer);
			data = (T0[])(object)buffer;
		}

		private T0[] data;

        [Serializable]

        private sealed class ByteToBoolConverter
		{
			internal static readonly ByteToBoolConverter Instance = new ByteToBoolConverter();

			public static Func<byte, bool> Converter;

			internal bool ToBool(byte value)
			{
				return value > 0;
			}
		}

        [Serializable]
		private sealed class CastConverter<TIn, TOut>
		{
			internal static readonly CastConverter<TIn, TOut> Instance = new CastConverter<TIn, TOut>();

			public static Func<TIn, TOut> Converter;

			/// <summary>
			/// Boxing then unboxing only succeeds when TOut is exactly TIn; for example, a short
			/// unboxed as int throws InvalidCastException.
			/// </summary>
			internal TOut Cast(TIn value)
			{
				return (TOut)(object)value;
			}
		}

		/// <summary>
		/// Holds the chosen converter so Array.ConvertAll can receive it as a Converter rather than
		/// a Func.
		/// </summary>
		private sealed class ConverterInvoker<TIn, TOut>
		{
			internal TOut Convert(TIn value)
			{
				return converter(value);
			}

			public Func<TIn, TOut> converter;
		}

		/// <summary>
		/// Arguments are the area letter, block number, start byte, element count and the buffer to
		/// fill; the bit variant adds the bit number after the start byte.
		/// </summary>
		private delegate int ReadBytesDelegate<T>(char area, int dbNumber, int startByte, int count, T[] buffer);

		private delegate int ReadBitsDelegate<T>(char area, int dbNumber, int startByte, int bitNumber, int count, T[] buffer);

		private delegate int ArrayOperationDelegate<T>(T[] buffer);
	}

	internal static class ObjectExtensions
	{
        [global::System.Diagnostics.DebuggerStepThrough]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static T Identity<T>(this T value)
		{
			return value;
		}

        /// <summary>
        /// A null value gives an empty string. Otherwise Convert.ToString formats with the current
        /// culture, so 1.5 shows as "1,5" under a culture that uses a decimal comma.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThrough]
		public static string ToCurrentCultureString(this object value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			return Convert.ToString(value, global::System.Globalization.CultureInfo.CurrentCulture);
		}

        /// <summary>
        /// Same null rule, but the invariant culture makes 1.5 always "1.5", so the result is
        /// stable for storage and comparison.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThrough]
		public static string ToInvariantString(this object value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			return Convert.ToString(value, global::System.Globalization.CultureInfo.InvariantCulture);
		}

        /// <summary>
        /// A null format string selects the type's general format. There is no null check here, so
        /// a null reference-type value throws NullReferenceException instead of giving an empty
        /// string.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThrough]
		public static string FormatInvariant<T>(this T value) where T : global::System.IFormattable
		{
			return value.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// Binds a controller variable to a .NET field and moves values between the two by reflection
	/// on the given instance.
	/// </summary>
	internal sealed class FieldVariable : PlcVariableBase
	{
		public FieldVariable(PlcIdentifier name, WelveTia.Advanced.PlcType type, global::System.Reflection.FieldInfo field) : base(name, type, null)
		{
			Guard2.EnsureNotNull((object)field, StringResources.GetString(-1445222971), false);
			this.field = field;
			// Without the attribute, readability and writability stay whatever the base
			// constructor set.
			PlcAddressAttribute attribute = AttributeExtensions.GetAttribute<PlcAddressAttribute>((global::System.Reflection.ICustomAttributeProvider)field);
			if (attribute != null)
			{
				SetReadable(attribute.IsReadable);
				SetWritable(attribute.IsWritable);
			}
		}

		public global::System.Reflection.FieldInfo GetField()
		{
			return this.field;
		}

		/// <summary>
		/// An absolute type needs no binding, so the same object is reused. Otherwise a new
		/// variable is built with the same name and field and a type resolved against the target.
		/// </summary>
		public override IPlcMember CreateElement(PlcTarget target)
		{
			Guard2.EnsureNotNull((object)target, StringResources.GetString(-1445216937), false);
			if (GetValueType().IsAbsolute)
			{
				return this;
			}
			return new FieldVariable(GetTagName(), GetValueType().MakeAbsoluteType(target), this.field);
		}

		public override string ToString()
		{
			return this.field.ToString();
		}

		protected override object ReadValueCore(DynamicPlcObject instance)
		{
			// FieldInfo.GetValue throws ArgumentException when the instance's type does not
			// declare or inherit the field, so callers should pass only matching instances.
			return this.field.GetValue(instance);
		}

		protected override bool CheckAccess(DynamicPlcObject instance)
		{
			// Access is allowed only when this exact variable, by the list's equality rule,
			// appears in the instance's member list.
			return instance.Members.Contains(this);
		}

		protected override PlcVariableBase RelocateCore(WelveTia.Advanced.PlcAddress address)
		{
			// Relocation keeps the name and field and changes only the type's address, returning a
			// new variable rather than altering this one.
			return new FieldVariable(GetTagName(), GetValueType().Relocate(address), this.field);
		}

		protected override void WriteValueCore(DynamicPlcObject instance, object value)
		{
			this.field.SetValue(instance, value);
		}

		private global::System.Reflection.FieldInfo field;
	}

	/// <summary>
	/// Each preset spans three decimal orders of magnitude from its first bound to its second, and
	/// each preset's first bound is ten times the previous one: tiny 10 ms to 9.99 s, short 100 ms
	/// to 99.9 s, medium 1 s to 999 s, long 10 s to 9,990 s.
	/// </summary>
	internal static class TimeoutPresets
	{
		public static Interval<TimeSpan> GetShortTimeout()
		{
			return shortTimeout;
		}

		public static Interval<TimeSpan> GetMediumTimeout()
		{
			return mediumTimeout;
		}

		public static Interval<TimeSpan> GetTinyTimeout()
		{
			return tinyTimeout;
		}

		public static Interval<TimeSpan> GetLongTimeout()
		{
			return longTimeout;
		}

		/// <summary>
		/// Ninety-nine seconds plus 900 ms gives 99,900 ms, 999 times the 100 ms first
		/// bound.
		/// </summary>
		private static readonly Interval<TimeSpan> shortTimeout = new Interval<TimeSpan>(new TimeSpan(0, 0, 0, 0, 100), new TimeSpan(0, 0, 1, 39, 900));

        private static readonly Interval<TimeSpan> mediumTimeout = new Interval<TimeSpan>(new TimeSpan(0, 0, 0, 1), new TimeSpan(0, 0, 16, 39));

        private static readonly Interval<TimeSpan> tinyTimeout = new Interval<TimeSpan>(new TimeSpan(0, 0, 0, 0, 10), new TimeSpan(0, 0, 0, 9, 990));

        /// <summary>
        /// Two hours, 46 minutes and 30 seconds is 7,200 + 2,760 + 30 = 9,990 seconds.
        /// </summary>
        private static readonly Interval<TimeSpan> longTimeout = new Interval<TimeSpan>(new TimeSpan(0, 0, 0, 10), new TimeSpan(0, 2, 46, 30));
	}
}
