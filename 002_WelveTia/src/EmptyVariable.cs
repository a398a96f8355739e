/*
 * A placeholder license status with zero ticks, an empty label, the minimum timestamp, no owner
 * and no chunks. It marks itself through Flags rather than through IsEmpty or IsNull, which both
 * report false.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

[Preserve]
internal sealed class EmptyVariable : LicenseStatusBase
{
	public EmptyVariable()
	{
	}

	public override long Ticks
	{
		get
		{
			return 0L;
		}
	}

	public override bool IsEmpty
	{
		get
		{
			return false;
		}
	}

	public override bool IsNull
	{
		get
		{
			return false;
		}
	}

	public override string Label
	{
		get
		{
			return string.Empty;
		}
	}

	public override DateTime Timestamp
	{
		get
		{
			return DateTime.MinValue;
		}
	}

	public override LicenseState Owner
	{
		get
		{
			return null;
		}
	}

	public override LicenseFlags Flags
	{
		get
		{
			// Keeps every flag the base reports and adds Empty on top.
			return base.Flags | LicenseFlags.Empty;
		}
	}

	public override IEnumerable<byte[]> Chunks()
	{
		// Returns an empty sequence, matching HasChunks returning false.
		return Array.Empty<byte[]>();
	}

	public override bool HasChunks()
	{
		return false;
	}
}
