/*
 * Binds an array of 16-bit words to a name. Copies and relocated versions keep the location and
 * display label of the original.
 */
using Welrator.Advanced;

internal sealed class WordArrayTag : ShapedArray<ushort>
{
	public WordArrayTag(TrimmedName name, int count) : this(WordArray.Create(count), name)
	{
	}

	public WordArrayTag(PlcValue2 source, TrimmedName name, int count) : this(WordArray.Create7(source, count), name)
	{
	}

	public WordArrayTag(WordArray type, TrimmedName name) : base(type, name)
	{
	}

	public override IPlcNode WithLocation(PlcValue2 source)
	{
		ArgumentGuard.ValidateNotNull(source, StringTable.Get(1156722583), false);
		// A directly addressable type already has a fixed address, so the same tag is returned.
		// Otherwise a new tag is built on the data type rebound to the source, and the label is
		// copied over.
		if (this.GetDataType().IsDirectlyAddressable())
		{
			return this;
		}
		WordArrayTag tag = new WordArrayTag((WordArray)this.GetDataType().WithSource(source), this.GetLocation());
		tag.SetLabel(this.GetDisplayText());
		return tag;
	}

	protected override TypeBinding WithDataType(PlcTag type)
	{
		// The copy wraps the given type but keeps this tag's location and label.
		WordArrayTag tag = new WordArrayTag((WordArray)type, this.GetLocation());
		tag.SetLabel(this.GetDisplayText());
		return tag;
	}
}
