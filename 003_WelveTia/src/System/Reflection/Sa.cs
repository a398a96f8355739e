using System.Reflection;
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
	public override long GetCounter() {
		// This source holds no data, so its length is zero and GetRawChunks yields nothing.
		return 0L;
	}

	/// <summary>
	/// Gets the read-only flag.
	/// </summary>
	public override bool IsSteady() {
		return false;
	}

	/// <summary>
	/// Gets the enabled flag.
	/// </summary>
	public override bool IsOnline() {
		// Disabled and unavailable, so callers never treat this source as real license data.
		return false;
	}

	/// <summary>
	/// Gets the label.
	/// </summary>
	public override string GetSourceLabel() {
		return string.Empty;
	}

	/// <summary>
	/// Gets the timestamp of the last update.
	/// </summary>
	public override DateTime GetTimestamp() {
		return DateTime.MinValue;
	}

	/// <summary>
	/// Gets the data type.
	/// </summary>
	public override MetadataBase GetKind() {
		// No data type is described; callers must handle null here.
		return null;
	}

	/// <summary>
	/// Gets the access flags.
	/// </summary>
	public override PlcAccessFlags GetStatusFlags() {
		// Keeps the inherited flags and always adds Restricted.
		return base.GetStatusFlags() | PlcAccessFlags.Restricted;
	}

	/// <summary>
	/// Gets the data chunks.
	/// </summary>
	public override IEnumerable<byte[]> GetRawChunks() {
		return Array.Empty<byte[]>();
	}

	/// <summary>
	/// Determines whether the source is available.
	/// </summary>
	public override bool IsLocal() {
		return false;
	}
}
