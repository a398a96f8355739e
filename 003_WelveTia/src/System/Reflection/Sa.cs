using System;
using System.Collections.Generic;
using WelveTia.Advanced;

/// <summary>
/// Represents a default data source.
/// </summary>
[Preserve]
internal sealed class DefaultPlcDataSource : LicenseRecord {

	/// <summary>
	/// The constructor.
	/// </summary>
	public DefaultPlcDataSource() { }

	/// <summary>
	/// Gets the byte length.
	/// </summary>
	public override long ByteLength {
		// This source holds no data, so its length is zero and Chunks yields nothing.
		get { return 0L; }
	}

	/// <summary>
	/// Gets the read-only flag.
	/// </summary>
	public override bool IsReadOnly {
		get { return false; }
	}

	/// <summary>
	/// Gets the enabled flag.
	/// </summary>
	public override bool IsEnabled {
		// Disabled and unavailable, so callers never treat this source as real license data.
		get { return false; }
	}

	/// <summary>
	/// Gets the label.
	/// </summary>
	public override string Label {
		get { return string.Empty; }
	}

	/// <summary>
	/// Gets the timestamp of the last update.
	/// </summary>
	public override DateTime LastUpdated {
		get { return DateTime.MinValue; }
	}

	/// <summary>
	/// Gets the data type.
	/// </summary>
	public override MetadataBase DataType {
		// No data type is described; callers must handle null here.
		get { return null; }
	}

	/// <summary>
	/// Gets the access flags.
	/// </summary>
	public override PlcAccessFlags Access {
		// Keeps the inherited flags and always adds Restricted.
		get { return base.Access | PlcAccessFlags.Restricted; }
	}

	/// <summary>
	/// Gets the data chunks.
	/// </summary>
	public override IEnumerable<byte[]> Chunks() {
		return Array.Empty<byte[]>();
	}

	/// <summary>
	/// Determines whether the source is available.
	/// </summary>
	public override bool IsAvailable() {
		return false;
	}
}
