/*
 * Places a run of tags one after another in device memory, starting from a given address. Each tag
 * that is not directly addressable is retyped to its raw type and, when the stride is nonzero,
 * padded to a boundary. The next tag then starts from the last raw address of the tag before it.
 * The layout mode decides whether padding is plain byte rounding or the bit-aware rules in the
 * three-argument Align.
 */
using System;
using Welrator.Advanced;
internal sealed class ArrayLayout
{
	public ArrayLayout(LayoutMode mode)
	{
		this.mode = mode;
		// None means no padding. Aligned uses a 2-byte stride. Any other mode leaves stride at 0,
		// so LayoutItems adds no padding for it.
		if (mode == LayoutMode.None)
		{
			this.stride = 0;
			return;
		}
		if (mode == LayoutMode.Aligned)
		{
			this.stride = 2;
		}
	}

	public ArrayLayout(LayoutMode mode, int rounding)
	{
		// The rounding must be between 0 and 16; 0 turns padding off.
		ArgumentGuard.ValidateInRange<int>(rounding, StringTable.Get(1156711180), 0, 16);
		this.mode = mode;
		this.stride = rounding;
	}

	/// <summary>
	/// Keeps the area and byte offset but retypes the address to the first tag's raw type. For the
	/// default raw type a bit address at bit 0 is built. Raw types not listed, or an address that
	/// already has that type, are returned unchanged.
	/// </summary>
	private static PlcAddress2 CreateFirstAddress(PlcAddress2 address, PlcTag tag)
	{
		Welrator.Advanced.PlcRawType plcRawType = PlcTag.ToRawType(tag.GetDataType());
		if (address.GetDataType() != plcRawType)
		{
			if (plcRawType == default(Welrator.Advanced.PlcRawType))
			{
				return new BitValue(address.GetArea(), address.GetByteOffset(), 0);
			}
			if (plcRawType == Welrator.Advanced.PlcRawType.Byte)
			{
				return new PlcByte2(address.GetArea(), address.GetByteOffset());
			}
			if (plcRawType == Welrator.Advanced.PlcRawType.Word)
			{
				return new WordTag(address.GetArea(), address.GetByteOffset());
			}
			if (plcRawType == Welrator.Advanced.PlcRawType.DWord)
			{
				return new DWordValue(address.GetArea(), address.GetByteOffset());
			}
			if (plcRawType == Welrator.Advanced.PlcRawType.LWord)
			{
				return new LWordTag(address.GetArea(), address.GetByteOffset());
			}
		}
		return address;
	}

	private static PlcAddress2 ConvertAddress(PlcAddress2 address, PlcTag tag)
	{
		// Object tags are always addressed as bytes, whatever their raw type.
		if (tag.GetDataType() == PlcDataType.Object)
		{
			return address.ConvertTo(Welrator.Advanced.PlcRawType.Byte);
		}
		Welrator.Advanced.PlcRawType plcRawType = PlcTag.ToRawType(tag.GetDataType());
		address = address.ConvertTo(plcRawType);
		// A DateTime on an odd byte moves up one byte; for example, offset 5 becomes 6.
		if (tag.GetDataType() == PlcDataType.DateTime && address.GetByteOffset() % 2 != 0)
		{
			address = address.Offset(0, 1);
		}
		return address;
	}

	/// <summary>
	/// Directly addressable tags get their own fixed address and do not move the cursor. Every
	/// other tag is placed at the cursor, bound there with WithSource, and the cursor then moves to
	/// that tag's last raw address.
	/// </summary>
	public PlcAddress2[] LayoutItems(PlcAddress2 instructionCreator, IPlcNode[] sucessorInstructions)
	{
		ArgumentGuard.ValidateNotNull(instructionCreator, StringTable.Get(1156711225), false);
		ArgumentGuard.ValidateNotNull(sucessorInstructions, StringTable.Get(1156711214), true);
		PlcAddress2 result = instructionCreator;
		PlcAddress2[] array = new PlcAddress2[sucessorInstructions.Length];
		PlcTag previous = null;
		int num = 0;
		for (int i = 0; i < sucessorInstructions.Length; i++)
		{
			PlcTag tag = sucessorInstructions[i].GetDataType();
			if (tag.IsDirectlyAddressable())
			{
				array[i] = tag.Create();
			}
			else
			{
				// num counts only laid-out tags, so the first tag that is not directly addressable
				// gets CreateFirstAddress and no padding, even if it is not at index 0.
				if (num++ == 0)
				{
					result = ArrayLayout.CreateFirstAddress(result, tag);
				}
				else
				{
					result = ArrayLayout.ConvertAddress(result, tag);
					if (this.GetStride() != 0)
					{
						if (this.GetBaseType() == LayoutMode.Aligned)
						{
							result = this.Align(result, tag, previous);
						}
						else
						{
							result = this.Align(result);
						}
					}
				}
				array[i] = result;
				tag = tag.WithSource((PlcValue2)result);
				result = tag.GetLastRawData();
				previous = tag;
			}
		}
		return array;
	}

	private PlcAddress2 Align(PlcAddress2 address)
	{
		// Rounds the byte offset up to a multiple of the stride. For stride 4 and offset 5: 5 % 4
		// = 1, so the offset moves 3 bytes to 8.
		int num = address.GetByteOffset() % this.GetStride();
		if (num != 0)
		{
			address = address.Offset(0, this.GetStride() - num);
		}
		return address;
	}

	private PlcAddress2 Align(PlcAddress2 address, PlcTag tag, PlcTag previous)
	{
		// Works in bits. For stride 2, num = 16. Offset 3 at bit 2 gives num2 = 26 % 16 = 10 and
		// num3 = 16, so the gap is 6. A negative bit index counts as bit 0.
		int num = this.GetStride() * 8;
		int num2 = (address.GetByteOffset() * 8 + Math.Max(0, address.GetBitIndex())) % num;
		int num3 = (num2 + (num - 1)) / num * num;
		// Arrays always pad to the boundary. Other tags pad when the address's raw size is at
		// least the stride, when the tag is an Object, or when the previous tag was an array. An
		// Object that is already on the boundary but at an odd byte (possible with an odd stride)
		// moves one byte.
		if (num2 != 0 && tag.IsArray())
		{
			address = address.Offset(0, 0, num3 - num2);
		}
		else
		{
			int num4 = RawTypeConverter.GetByteSize(address.GetDataType());
			if (num2 != 0 && num4 >= this.GetStride())
			{
				address = address.Offset(0, 0, num3 - num2);
			}
			else if (num2 != 0 && tag.GetDataType() == PlcDataType.Object)
			{
				address = address.Offset(0, 0, num3 - num2);
			}
			else if (num2 == 0 && address.GetByteOffset() % 2 != 0 && tag.GetDataType() == PlcDataType.Object)
			{
				address = address.Offset(0, 1);
			}
			else if (previous != null && previous.IsArray())
			{
				address = address.Offset(0, 0, num3 - num2);
			}
		}
		// When a string follows another string, it must start on an even byte.
		if (previous != null && previous.GetDataType() == PlcDataType.String && tag.GetDataType() == PlcDataType.String && address.GetByteOffset() % 2 != 0)
		{
			address = address.Offset(0, 1);
		}
		return address;
	}

	public LayoutMode GetBaseType()
	{
		return this.mode;
	}

	public int GetStride()
	{
		return this.stride;
	}

	/// <summary>
	/// Used when no layout is given: no padding at all.
	/// </summary>
	public static readonly ArrayLayout Default = new ArrayLayout(LayoutMode.None);

	private readonly LayoutMode mode;

	private readonly int stride;
}
