/*
 * Groups PLC accesses into one segment per operand, then encodes buffers through the matching
 * segment. Segments are built either from access contexts, spanning the lowest to the highest
 * offset, or from addresses, growing an operand's segment as more addresses arrive. Every Encode
 * overload hands off to the segment for the context's operand.
 */
using System.Collections.Generic;

internal sealed class PayloadBuilder
{
	public PayloadBuilder(IEnumerable<AccessContext> entries) : this()
	{
		Guard.NotNull(entries, ResourceStrings2.GetString(-1955382586), false);
		// Contexts are normalized before being grouped by operand.
		entries = AccessContext.Normalize(entries);
		foreach (KeyValuePair<OperandName, IEnumerable<AccessContext>> grouping in AccessContext.Group(entries))
		{
			AccessContext first = AccessContext.GetLowest(grouping.Value);
			AccessContext last = AccessContext.GetHighest(grouping.Value);
			// The span runs from the start of the lowest access to the end of the highest. For
			// example, offsets 4 and 10 with a highest-type size of 4 give 10 - 4 + 4 = 10.
			int num = last.GetOffset() - first.GetOffset();
			num += DataTypeInfo.GetSize(last.GetDataType());
			this.segments.Add(new Segment(first, num));
		}
	}

	public PayloadBuilder(IEnumerable<Address2> domains) : this()
	{
		Guard.NotNull(domains, ResourceStrings2.GetString(-1955382770), false);
		foreach (Address2 domain in domains)
		{
			AccessContext context = domain.GetContext();
			OperandName key = context.GetOperand();
			// Segments are keyed by operand, so a later address for the same operand extends that
			// segment instead of adding a second one.
			if (this.segments.Contains(key))
			{
				this.segments[key].Extend(context, domain.GetLength());
			}
			else
			{
				this.segments.Add(new Segment(context, domain.GetLength()));
			}
		}
	}

	/// <summary>
	/// The cast routes the call to the enumerable constructor rather than back to this one.
	/// </summary>
	public PayloadBuilder(params AccessContext[] entries) : this((IEnumerable<AccessContext>)entries)
	{
	}

	public PayloadBuilder(params Address2[] domains) : this((IEnumerable<Address2>)domains)
	{
	}

	/// <summary>
	/// Every public constructor chains here, so the segment collection exists before any segment is
	/// added.
	/// </summary>
	private PayloadBuilder()
	{
		this.segments = new SegmentCollection();
	}

	/// <summary>
	/// Returns the builder's own collection, so changes made through it affect later Encode calls.
	/// </summary>
	public SegmentCollection GetItems()
	{
		return this.segments;
	}

	public byte[] Encode(byte[] buffer, Address2 domain)
	{
		Guard.NotNull(buffer, ResourceStrings2.GetString(-1955386004), false);
		Guard.NotNull(domain, ResourceStrings2.GetString(-1955384530), false);
		return this.Encode(buffer, domain.GetContext(), domain.GetLength());
	}

	public byte[] Encode(byte[] buffer, AccessContext context, int length)
	{
		Guard.NotNull(buffer, ResourceStrings2.GetString(-1955386004), false);
		Guard.NotNull(context, ResourceStrings2.GetString(-1955383588), false);
		// The length must lie between 0 and the buffer's length.
		Guard.InRange<int>(length, ResourceStrings2.GetString(-1955386013), 0, buffer.Length);
		if (this.segments.Contains(context.GetOperand()))
		{
			return this.segments[context.GetOperand()].Encode(buffer, context, length);
		}
		// With no segment for the operand, the result is a new zero-filled array of the requested
		// length.
		return new byte[length];
	}

	public byte[] Encode(byte[] srcBuffer, byte[] dstBuffer, Address2 domain)
	{
		Guard.NotNull(srcBuffer, ResourceStrings2.GetString(-1955386004), false);
		Guard.NotNull(dstBuffer, ResourceStrings2.GetString(-1955386028), false);
		Guard.NotNull(domain, ResourceStrings2.GetString(-1955384530), false);
		return this.Encode(srcBuffer, dstBuffer, domain.GetContext(), domain.GetLength());
	}

	public byte[] Encode(byte[] srcBuffer, byte[] dstBuffer, AccessContext context, int length)
	{
		Guard.NotNull(srcBuffer, ResourceStrings2.GetString(-1955386004), false);
		Guard.NotNull(dstBuffer, ResourceStrings2.GetString(-1955386028), false);
		Guard.NotNull(context, ResourceStrings2.GetString(-1955383588), false);
		Guard.InRange<int>(length, ResourceStrings2.GetString(-1955386013), 0, srcBuffer.Length);
		if (this.segments.Contains(context.GetOperand()))
		{
			return this.segments[context.GetOperand()].Encode(srcBuffer, dstBuffer, context, length);
		}
		// With no segment for the operand, the destination buffer comes back untouched.
		return dstBuffer;
	}

	private SegmentCollection segments;
}
