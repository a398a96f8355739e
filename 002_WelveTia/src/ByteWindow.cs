/// <summary>
/// Tracks one contiguous byte range within a single memory area and copies typed slices between a
/// caller's buffer and that range. Initialize may be called again to widen the window: the base
/// only moves down, the size only grows, the end is capped at byte 65535, and the area may never
/// change. Read and Write turn a device address into an index into a buffer laid out from the base
/// address, after checking the area and bounds.
/// </summary>
internal sealed class ByteWindow {
	/// <summary>
	/// Recomputed from baseAddress and windowSize at the end of every Initialize call.
	/// </summary>
	private PlcAddress2 endAddress;
	private int windowSize;
	private PlcAddress2 baseAddress;
	public ByteWindow(PlcAddress2 address, int size) {
		Initialize(address, size);
	}

	public PlcAddress2 GetWindow() {
		return endAddress;
	}

	public BlockAddress GetDataType() {
		return baseAddress.GetArea();
	}

	public int GetLength() {
		return baseAddress.GetAreaNumber();
	}

	public BlockKind GetFormat() {
		return baseAddress.GetAreaType();
	}

	public int GetWindowSize() {
		return windowSize;
	}

	public PlcAddress2 GetBaseAddress() {
		return baseAddress;
	}

	public void Initialize(PlcAddress2 address, int size) {
		ArgumentGuard.ValidateNotNull((object)address, StringTable.aqh(1156720086), false);
		ArgumentGuard.ValidateInRange<int>(size, StringTable.aqh(1156724450), 1, 65535);
		// Byte offsets only make sense within one area, so a later call with a different area
		// throws.
		if (baseAddress != (PlcAddress2)null && baseAddress.GetArea() != address.GetArea()) {
			throw new System.ArgumentException();
		}
		// Only a lower address moves the base down; a higher address leaves it where it is.
		if (baseAddress == (PlcAddress2)null || baseAddress > address) {
			if (baseAddress != (PlcAddress2)null) {
				size = System.Math.Max(size, endAddress.GetByteOffset() - address.GetByteOffset());
			}
			baseAddress = address;
		}
		// The size only grows, and it is capped so that the base offset plus the size stays within
		// 65535. For example, a base offset of 65500 and a size of 100 give an end of 65600, so
		// windowSize becomes 100 - 65 = 35.
		if (windowSize < size) {
			int end = baseAddress.GetByteOffset() + size;
			windowSize = size;
			if (end > 65535) {
				windowSize -= end - 65535;
			}
		}
		endAddress = baseAddress.Offset(0, windowSize);
	}

	public byte[] Read(byte[] buffer, PlcAddress2 address) {
		ArgumentGuard.ValidateNotNull((object)buffer, StringTable.aqh(1156724471), false);
		ArgumentGuard.ValidateNotNull((object)address, StringTable.aqh(1156720086), false);
		// The slice length is the byte size of the address's data type.
		return Read(buffer, address, RawTypeConverter.GetByteSize(address.GetDataType()));
	}

	public byte[] Read(byte[] buffer, PlcAddress2 address, int length) {
		ArgumentGuard.ValidateNotNull((object)buffer, StringTable.aqh(1156724471), false);
		ArgumentGuard.ValidateNotNull((object)address, StringTable.aqh(1156720086), false);
		if (baseAddress.GetArea() != address.GetArea()) {
			throw new System.ArgumentException();
		}
		// The start address must lie between base and end, both inclusive. A slice that runs past
		// the end of the buffer surfaces as an ArgumentException from Array.Copy.
		if (baseAddress > address || endAddress < address) {
			throw new System.ArgumentOutOfRangeException();
		}
		if (buffer.Length < length) {
			throw new System.ArgumentOutOfRangeException();
		}
		byte[] result = new byte[length];
		// The offset is relative to the base: with a base at byte 10 and an address at byte 14,
		// the copy starts at buffer index 4.
		int offset = address.GetByteOffset() - baseAddress.GetByteOffset();
		System.Array.Copy((System.Array)buffer, offset, (System.Array)result, 0, length);
		return result;
	}

	public override string ToString() {
		return string.Format(StringTable.aqh(1156724381), (object)baseAddress.GetArea(), (object)baseAddress, (object)endAddress);
	}

	public byte[] Write(byte[] data, byte[] buffer, PlcAddress2 address) {
		ArgumentGuard.ValidateNotNull((object)data, StringTable.aqh(1156724471), false);
		ArgumentGuard.ValidateNotNull((object)buffer, StringTable.aqh(1156724463), false);
		ArgumentGuard.ValidateNotNull((object)address, StringTable.aqh(1156720086), false);
		int length = RawTypeConverter.GetByteSize(address.GetDataType());
		return Write(data, buffer, address, length);
	}

	public byte[] Write(byte[] data, byte[] buffer, PlcAddress2 address, int length) {
		ArgumentGuard.ValidateNotNull((object)data, StringTable.aqh(1156724471), false);
		ArgumentGuard.ValidateNotNull((object)buffer, StringTable.aqh(1156724463), false);
		ArgumentGuard.ValidateNotNull((object)address, StringTable.aqh(1156720086), false);
		if (baseAddress.GetArea() != address.GetArea()) {
			throw new System.ArgumentException();
		}
		if (baseAddress > address || endAddress < address) {
			throw new System.ArgumentOutOfRangeException();
		}
		if (data.Length < length) {
			throw new System.ArgumentOutOfRangeException();
		}
		// The buffer is the image of the whole window, so it must hold at least windowSize bytes.
		if (buffer.Length < windowSize) {
			throw new System.ArgumentOutOfRangeException();
		}
		int offset = address.GetByteOffset() - baseAddress.GetByteOffset();
		// Writes in place into the caller's buffer and returns that same array rather than a copy.
		System.Array.Copy((System.Array)data, 0, (System.Array)buffer, offset, length);
		return buffer;
	}
}
