/// <summary>
/// Holds a date tag whose value must stay between MinDate and MaxDate, which come from DateTagType.
/// The constructors, StoreValue and IsValidType all enforce that range. StoreValue also
/// sets the time of day to midnight, so only the date is stored. Reads and writes both pass through
/// StoreValue, so a device value outside the range throws as well.
/// </summary>
internal sealed class DateTag : TypedVariable2<System.DateTime> {
	public DateTag(PlcValue2 address) : this(address, MinDate) {
	}

	public DateTag(DateTagType type) : this(type, MinDate) {
	}

	public DateTag(PlcValue2 address, System.DateTime value) : this(DateTagType.Create59(address), value) {
	}

	public DateTag(DateTagType type, System.DateTime value) : base((PlcTag)type, value) {
		// Both bounds are inclusive, so MinDate and MaxDate themselves are accepted.
		if (value < MinDate || value > MaxDate) {
			throw new System.ArgumentOutOfRangeException(StringTable.aqh(1156722412));
		}
	}

	public DateTag(PlcValue2 address, TrimmedName name) : this(address, name, MinDate) {
	}

	public DateTag(DateTagType type, TrimmedName name) : this(type, name, MinDate) {
	}

	public DateTag(PlcValue2 address, TrimmedName name, System.DateTime value) : this(DateTagType.Create59(address), name, value) {
	}

	public DateTag(DateTagType type, TrimmedName name, System.DateTime value) : base((PlcTag)type, name, value) {
		if (value < MinDate || value > MaxDate) {
			throw new System.ArgumentOutOfRangeException(StringTable.aqh(1156722329));
		}
	}
	/// <summary>
	/// Copied from DateTagType so that the tag and its type share one range.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static readonly System.DateTime MaxDate = DateTagType.MaxDate;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static readonly System.DateTime MinDate = DateTagType.MinDate;

	[System.Runtime.CompilerServices.SpecialName]
	public override System.DateTime GetInitialValue() {
		return base.GetInitialValue();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override void StoreValue(System.DateTime value) {
		ArgumentGuard.ValidateNotNull((object)value, StringTable.aqh(1156718909), false);
		if (value < MinDate || value > MaxDate) {
			throw new System.ArgumentOutOfRangeException(StringTable.aqh(1156722310));
		}
		// value.Date keeps the date and sets the time to midnight, so a value at 10:30 is stored
		// at 00:00.
		base.StoreValue(value.Date);
	}

	public override bool IsValidType(object value) {
		// The base check runs first, so the cast below only meets values the base accepts.
		bool isValid = base.IsValidType(value);
		if (isValid) {
			System.DateTime date = (System.DateTime)value;
			isValid = date >= MinDate && date <= MaxDate;
		}
		return isValid;
	}

	protected override System.DateTime ReadFromDevice(Welrator.Advanced.PlcDeviceConnection connection) {
		StoreValue(connection.ReadDate((DateTagType)(object)Type));
		return GetInitialValue();
	}

	protected override IPlcVariable CreateView(PlcAddress2 address) {
		return new DateTag((PlcValue2)address, Name, GetInitialValue());
	}

	protected override void WriteToDevice(Welrator.Advanced.PlcDeviceConnection connection, System.DateTime value) {
		// The value is stored only after the device write returns. StoreValue then checks
		// the range and drops the time of day from the stored copy.
		connection.WriteDate((DateTagType)(object)Type, value);
		StoreValue(value);
	}
}
