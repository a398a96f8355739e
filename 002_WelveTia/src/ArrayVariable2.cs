/*
 * Reads a PLC array block of one data type into a typed buffer and exposes it as a single T1
 * value. The constructor sizes the buffer from GetCount, picks the block reader for the tag's data
 * type and fills the buffer once. ReadValue2 later runs a per-type array reader over the same
 * buffer and passes the result to a cached converter that turns the raw items into T1. The buffer
 * and the raw arrays are one object reinterpreted through Object casts. These casts succeed only
 * when T0[] is compatible with the raw array type the data type selects.
 */
using System;
using System.Runtime.CompilerServices;
using Welrator.Advanced;

internal sealed class ArrayVariable2<T0, T1> : GenericValue<T0[], T1> {
    /// <summary>
    /// Shared raw storage for every reader. Its length, fixed in the constructor, is the item count
    /// each block read asks for.
    /// </summary>
    private T0[] buffer;
    public ArrayVariable2(PlcTag tag) : base(tag) {
        // Allocated before the read because every reader fills this array in place. A count of 0
        // leaves it empty, and the converters used by ReadValue2 then throw
        // IndexOutOfRangeException on values[0].
        this.buffer = new T0[GetCount()];
        PlcDataType dataType = this.GetTag().GetDataType();
        // Bool is the only type read through ReadBlockWithOffset, which also passes the address's
        // bit index; its items arrive in a Byte buffer.
        Boolean flag = dataType == PlcDataType.Bool;
        if (flag) {
            ReadBlockWithOffset(new ArrayVariable2<T0, T1>.BlockReadWithOffsetDelegate<System.Byte>(WriteByteArray));
        } else {
            // Byte arrays are read through WriteByteSlotArray into a Byte buffer, and ReadValue2
            // later returns the first byte unchanged.
            flag = dataType == PlcDataType.Byte;
            if (flag) {
                ReadBlock(new ArrayVariable2<T0, T1>.BlockReadDelegate<System.Byte>(WriteByteSlotArray));
            } else {
                // Char has its own Char reader, so the buffer cast succeeds only for a T0
                // compatible with Char.
                flag = dataType == PlcDataType.Char;
                if (flag) {
                    ReadBlock(new ArrayVariable2<T0, T1>.BlockReadDelegate<Char>(WriteCharSlotArray));
                } else {
                    // Double and LReal share the Double element type but use different block
                    // readers, PackDoubleArray and ChunkDoubleArray, and later different cache
                    // slots.
                    flag = dataType == PlcDataType.Double;
                    if (flag) {
                        ReadBlock(new ArrayVariable2<T0, T1>.BlockReadDelegate<Double>(PackDoubleArray));
                    } else {
                        // Int, DInt and LInt map to Int16, Int32 and Int64 readers, each filling a
                        // buffer of that width.
                        flag = dataType == PlcDataType.Int;
                        if (flag) {
                            ReadBlock(new ArrayVariable2<T0, T1>.BlockReadDelegate<Int16>(FillInt16Array));
                        } else {
                            flag = dataType == PlcDataType.DInt;
                            if (flag) {
                                ReadBlock(new ArrayVariable2<T0, T1>.BlockReadDelegate<Int32>(EmitInt32Array));
                            } else {
                                flag = dataType == PlcDataType.LInt;
                                if (flag) {
                                    ReadBlock(new ArrayVariable2<T0, T1>.BlockReadDelegate<Int64>(WriteInt64Array));
                                } else {
                                    // Real is the only type read into Single items.
                                    flag = dataType == PlcDataType.Real;
                                    if (flag) {
                                        ReadBlock(new ArrayVariable2<T0, T1>.BlockReadDelegate<Single>(PackSingleArray));
                                    } else {
                                        flag = dataType == PlcDataType.LReal;
                                        if (flag) {
                                            ReadBlock(new ArrayVariable2<T0, T1>.BlockReadDelegate<Double>(ChunkDoubleArray));
                                        } else {
                                            // Word, DWord and LWord use the unsigned 16, 32 and
                                            // 64-bit readers, which Date, S5Time and TimeOfDay
                                            // also reuse below.
                                            flag = dataType == PlcDataType.Word;
                                            if (flag) {
                                                ReadBlock(new ArrayVariable2<T0, T1>.BlockReadDelegate<System.UInt16>(StoreUInt16Array));
                                            } else {
                                                flag = dataType == PlcDataType.DWord;
                                                if (flag) {
                                                    ReadBlock(new ArrayVariable2<T0, T1>.BlockReadDelegate<System.UInt32>(EmitUInt32Array));
                                                } else {
                                                    flag = dataType == PlcDataType.LWord;
                                                    if (flag) {
                                                        ReadBlock(new ArrayVariable2<T0, T1>.BlockReadDelegate<System.UInt64>(WriteUInt64Array));
                                                    } else {
                                                        // Date reuses the Word reader. Items arrive as
                                                        // UInt16, and ReadValue2 later turns the first one
                                                        // into a day count added to DateTag.MinDate.
                                                        flag = dataType == PlcDataType.Date;
                                                        if (flag) {
                                                            ReadBlock(new ArrayVariable2<T0, T1>.BlockReadDelegate<System.UInt16>(StoreUInt16Array));
                                                        } else {
                                                            // DateTime and DateTimeLong are read as raw bytes
                                                            // with the Byte reader and decoded later by separate
                                                            // byte decoders.
                                                            flag = dataType == PlcDataType.DateTime;
                                                            if (flag) {
                                                                ReadBlock(new ArrayVariable2<T0, T1>.BlockReadDelegate<System.Byte>(WriteByteSlotArray));
                                                            } else {
                                                                flag = dataType == PlcDataType.DateTimeLong;
                                                                if (flag) {
                                                                    ReadBlock(new ArrayVariable2<T0, T1>.BlockReadDelegate<System.Byte>(WriteByteSlotArray));
                                                                } else {
                                                                    // S5Time shares the UInt16 reader, Time shares the
                                                                    // Int32 reader of DInt, and TimeOfDay shares the
                                                                    // UInt32 reader of DWord; only the conversion in
                                                                    // ReadValue2 differs.
                                                                    flag = dataType == PlcDataType.S5Time;
                                                                    if (flag) {
                                                                        ReadBlock(new ArrayVariable2<T0, T1>.BlockReadDelegate<System.UInt16>(StoreUInt16Array));
                                                                    } else {
                                                                        flag = dataType == PlcDataType.Time;
                                                                        if (flag) {
                                                                            ReadBlock(new ArrayVariable2<T0, T1>.BlockReadDelegate<Int32>(EmitInt32Array));
                                                                        } else {
                                                                            flag = dataType == PlcDataType.TimeOfDay;
                                                                            if (flag) {
                                                                                ReadBlock(new ArrayVariable2<T0, T1>.BlockReadDelegate<System.UInt32>(EmitUInt32Array));
                                                                            } else {
                                                                                // Any other data type is rejected here, so no
                                                                                // instance is created for a type without a reader.
                                                                                throw new System.NotSupportedException();
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Queries the data type again and repeats the constructor's cascade to choose a raw array
    /// reader and a converter. The reader refills the buffer in place, and the converter maps it to
    /// a value that is boxed to Object and cast to T1.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override T1 ReadValue2() {
        PlcDataType dataType = GetTag().GetDataType();
        Boolean flag = dataType == PlcDataType.Bool;
        T1 returnValue;
        if (flag) {
            // Each converter delegate is created on first use, stored in a static ConverterCache
            // field and reused afterwards. Two threads arriving together may each create one, but
            // both wrap the same method of Instance.
            returnValue = ((T1)(((System.Object)(ReadConverted<System.Byte, System.Boolean>(new ArrayVariable2<T0, T1>.ArrayConvertDelegate<System.Byte>(ReadByteArray), ArrayVariable2<T0, T1>.ConverterCache.BoolConverter ?? (ArrayVariable2<T0, T1>.ConverterCache.BoolConverter = new System.Func<System.Byte[], System.Boolean>(ArrayVariable2<T0, T1>.ConverterCache.Instance.ToBool)))))));
        } else {
            flag = dataType == PlcDataType.Byte;
            if (flag) {
                // Byte shares ReadByteArray with Bool, DateTime and DateTimeLong. Only the
                // converter differs, so the same bytes can yield a Byte, a Boolean or a DateTime.
                returnValue = ((T1)(((System.Object)(ReadConverted<System.Byte, System.Byte>(new ArrayVariable2<T0, T1>.ArrayConvertDelegate<System.Byte>(ReadByteArray), ArrayVariable2<T0, T1>.ConverterCache.ByteConverter ?? (ArrayVariable2<T0, T1>.ConverterCache.ByteConverter = new System.Func<System.Byte[], System.Byte>(ArrayVariable2<T0, T1>.ConverterCache.Instance.ToByte)))))));
            } else {
                flag = dataType == PlcDataType.Char;
                if (flag) {
                    returnValue = ((T1)(((System.Object)(ReadConverted<Char, Char>(new ArrayVariable2<T0, T1>.ArrayConvertDelegate<Char>(ReadCharArray), ArrayVariable2<T0, T1>.ConverterCache.CharConverter ?? (ArrayVariable2<T0, T1>.ConverterCache.CharConverter = new System.Func<Char[], Char>(ArrayVariable2<T0, T1>.ConverterCache.Instance.ToChar)))))));
                } else {
                    flag = dataType == PlcDataType.Double;
                    if (flag) {
                        returnValue = ((T1)(((System.Object)(ReadConverted<Double, Double>(new ArrayVariable2<T0, T1>.ArrayConvertDelegate<Double>(ReadDoubleArray), ArrayVariable2<T0, T1>.ConverterCache.DoubleConverter ?? (ArrayVariable2<T0, T1>.ConverterCache.DoubleConverter = new System.Func<Double[], Double>(ArrayVariable2<T0, T1>.ConverterCache.Instance.ToDouble)))))));
                    } else {
                        flag = dataType == PlcDataType.Int;
                        if (flag) {
                            returnValue = ((T1)(((System.Object)(ReadConverted<Int16, Int16>(new ArrayVariable2<T0, T1>.ArrayConvertDelegate<Int16>(ReadInt16Array), ArrayVariable2<T0, T1>.ConverterCache.Int16Converter ?? (ArrayVariable2<T0, T1>.ConverterCache.Int16Converter = new System.Func<Int16[], Int16>(ArrayVariable2<T0, T1>.ConverterCache.Instance.ToInt16)))))));
                        } else {
                            flag = dataType == PlcDataType.DInt;
                            if (flag) {
                                // DInt reads Int32 items through GetData, the same reader Time
                                // uses below.
                                returnValue = ((T1)(((System.Object)(ReadConverted<Int32, Int32>(new ArrayVariable2<T0, T1>.ArrayConvertDelegate<Int32>(GetData), ArrayVariable2<T0, T1>.ConverterCache.Int32Converter ?? (ArrayVariable2<T0, T1>.ConverterCache.Int32Converter = new System.Func<Int32[], Int32>(ArrayVariable2<T0, T1>.ConverterCache.Instance.ToInt32)))))));
                            } else {
                                flag = dataType == PlcDataType.LInt;
                                if (flag) {
                                    returnValue = ((T1)(((System.Object)(ReadConverted<Int64, Int64>(new ArrayVariable2<T0, T1>.ArrayConvertDelegate<Int64>(ReadInt64Array), ArrayVariable2<T0, T1>.ConverterCache.Int64Converter ?? (ArrayVariable2<T0, T1>.ConverterCache.Int64Converter = new System.Func<Int64[], Int64>(ArrayVariable2<T0, T1>.ConverterCache.Instance.ToInt64)))))));
                                } else {
                                    flag = dataType == PlcDataType.Real;
                                    if (flag) {
                                        returnValue = ((T1)(((System.Object)(ReadConverted<Single, Single>(new ArrayVariable2<T0, T1>.ArrayConvertDelegate<Single>(ReadSingleArray), ArrayVariable2<T0, T1>.ConverterCache.RealConverter ?? (ArrayVariable2<T0, T1>.ConverterCache.RealConverter = new System.Func<Single[], Single>(ArrayVariable2<T0, T1>.ConverterCache.Instance.ToReal)))))));
                                    } else {
                                        flag = dataType == PlcDataType.LReal;
                                        if (flag) {
                                            // LReal reads with the same ReadDoubleArray as Double
                                            // but keeps a separate cache slot bound to ToLReal.
                                            returnValue = ((T1)(((System.Object)(ReadConverted<Double, Double>(new ArrayVariable2<T0, T1>.ArrayConvertDelegate<Double>(ReadDoubleArray), ArrayVariable2<T0, T1>.ConverterCache.LRealConverter ?? (ArrayVariable2<T0, T1>.ConverterCache.LRealConverter = new System.Func<Double[], Double>(ArrayVariable2<T0, T1>.ConverterCache.Instance.ToLReal)))))));
                                        } else {
                                            flag = dataType == PlcDataType.Word;
                                            if (flag) {
                                                returnValue = ((T1)(((System.Object)(ReadConverted<System.UInt16, System.UInt16>(new ArrayVariable2<T0, T1>.ArrayConvertDelegate<System.UInt16>(ReadUInt16Array), ArrayVariable2<T0, T1>.ConverterCache.UInt16Converter ?? (ArrayVariable2<T0, T1>.ConverterCache.UInt16Converter = new System.Func<System.UInt16[], System.UInt16>(ArrayVariable2<T0, T1>.ConverterCache.Instance.ToUInt16)))))));
                                            } else {
                                                flag = dataType == PlcDataType.DWord;
                                                if (flag) {
                                                    returnValue = ((T1)(((System.Object)(ReadConverted<System.UInt32, System.UInt32>(new ArrayVariable2<T0, T1>.ArrayConvertDelegate<System.UInt32>(ReadUInt32Array), ArrayVariable2<T0, T1>.ConverterCache.UInt32Converter ?? (ArrayVariable2<T0, T1>.ConverterCache.UInt32Converter = new System.Func<System.UInt32[], System.UInt32>(ArrayVariable2<T0, T1>.ConverterCache.Instance.ToUInt32)))))));
                                                } else {
                                                    flag = dataType == PlcDataType.LWord;
                                                    if (flag) {
                                                        returnValue = ((T1)(((System.Object)(ReadConverted<System.UInt64, System.UInt64>(new ArrayVariable2<T0, T1>.ArrayConvertDelegate<System.UInt64>(ReadUInt64Array), ArrayVariable2<T0, T1>.ConverterCache.UInt64Converter ?? (ArrayVariable2<T0, T1>.ConverterCache.UInt64Converter = new System.Func<System.UInt64[], System.UInt64>(ArrayVariable2<T0, T1>.ConverterCache.Instance.ToUInt64)))))));
                                                    } else {
                                                        flag = dataType == PlcDataType.Date;
                                                        if (flag) {
                                                            // The reader yields UInt16 items, but the converter
                                                            // returns DateTime. Its boxed result is cast to T1,
                                                            // so an instance whose T1 is anything else throws
                                                            // InvalidCastException here.
                                                            returnValue = ((T1)(((System.Object)(ReadConverted<System.UInt16, System.DateTime>(new ArrayVariable2<T0, T1>.ArrayConvertDelegate<System.UInt16>(ReadUInt16Array), ArrayVariable2<T0, T1>.ConverterCache.DateConverter ?? (ArrayVariable2<T0, T1>.ConverterCache.DateConverter = new System.Func<System.UInt16[], System.DateTime>(ArrayVariable2<T0, T1>.ConverterCache.Instance.ToDate)))))));
                                                        } else {
                                                            flag = dataType == PlcDataType.DateTime;
                                                            if (flag) {
                                                                // DateTime and DateTimeLong read the same raw bytes
                                                                // and differ only in the decoder, ToDateTime or
                                                                // ToDateTimeLong.
                                                                returnValue = ((T1)(((System.Object)(ReadConverted<System.Byte, System.DateTime>(new ArrayVariable2<T0, T1>.ArrayConvertDelegate<System.Byte>(ReadByteArray), ArrayVariable2<T0, T1>.ConverterCache.DateTimeConverter ?? (ArrayVariable2<T0, T1>.ConverterCache.DateTimeConverter = new System.Func<System.Byte[], System.DateTime>(ArrayVariable2<T0, T1>.ConverterCache.Instance.ToDateTime)))))));
                                                            } else {
                                                                flag = dataType == PlcDataType.DateTimeLong;
                                                                if (flag) {
                                                                    returnValue = ((T1)(((System.Object)(ReadConverted<System.Byte, System.DateTime>(new ArrayVariable2<T0, T1>.ArrayConvertDelegate<System.Byte>(ReadByteArray), ArrayVariable2<T0, T1>.ConverterCache.DateTimeLongConverter ?? (ArrayVariable2<T0, T1>.ConverterCache.DateTimeLongConverter = new System.Func<System.Byte[], System.DateTime>(ArrayVariable2<T0, T1>.ConverterCache.Instance.ToDateTimeLong)))))));
                                                                } else {
                                                                    flag = dataType == PlcDataType.S5Time;
                                                                    if (flag) {
                                                                        // S5Time reads UInt16 items like Word and converts
                                                                        // the first one to a TimeSpan.
                                                                        returnValue = ((T1)(((System.Object)(ReadConverted<System.UInt16, System.TimeSpan>(new ArrayVariable2<T0, T1>.ArrayConvertDelegate<System.UInt16>(ReadUInt16Array), ArrayVariable2<T0, T1>.ConverterCache.S5TimeConverter ?? (ArrayVariable2<T0, T1>.ConverterCache.S5TimeConverter = new System.Func<System.UInt16[], System.TimeSpan>(ArrayVariable2<T0, T1>.ConverterCache.Instance.ToS5Time)))))));
                                                                    } else {
                                                                        flag = dataType == PlcDataType.Time;
                                                                        if (flag) {
                                                                            // Time reads signed Int32 items, while TimeOfDay
                                                                            // below reads unsigned UInt32 items; both produce a
                                                                            // TimeSpan.
                                                                            returnValue = ((T1)(((System.Object)(ReadConverted<Int32, System.TimeSpan>(new ArrayVariable2<T0, T1>.ArrayConvertDelegate<Int32>(GetData), ArrayVariable2<T0, T1>.ConverterCache.TimeConverter ?? (ArrayVariable2<T0, T1>.ConverterCache.TimeConverter = new System.Func<Int32[], System.TimeSpan>(ArrayVariable2<T0, T1>.ConverterCache.Instance.ToTime)))))));
                                                                        } else {
                                                                            flag = dataType == PlcDataType.TimeOfDay;
                                                                            if (flag) {
                                                                                returnValue = ((T1)(((System.Object)(ReadConverted<System.UInt32, System.TimeSpan>(new ArrayVariable2<T0, T1>.ArrayConvertDelegate<System.UInt32>(ReadUInt32Array), ArrayVariable2<T0, T1>.ConverterCache.TimeOfDayConverter ?? (ArrayVariable2<T0, T1>.ConverterCache.TimeOfDayConverter = new System.Func<System.UInt32[], System.TimeSpan>(ArrayVariable2<T0, T1>.ConverterCache.Instance.ToTimeOfDay)))))));
                                                                            } else {
                                                                                // Unmatched data types yield default(T1) instead of
                                                                                // throwing.
                                                                                returnValue = default(T1);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return returnValue;
    }
    /// <summary>
    /// As ReadBlock calls it, a block reader receives the area code character, the area number, the
    /// byte offset, the item count and the target array; its Int32 result is not used.
    /// </summary>
    private delegate Int32 BlockReadDelegate<T2>(Char p0, Int32 p1, Int32 p2, Int32 p3, T2[] p4);
    /// <summary>
    /// Same as BlockReadDelegate, with the bit index inserted after the byte offset.
    /// </summary>
    private delegate Int32 BlockReadWithOffsetDelegate<T2>(Char p0, Int32 p1, Int32 p2, Int32 p3, Int32 p4, T2[] p5);
    /// <summary>
    /// Fills the given array in place; ReadConverted does not use its Int32 result.
    /// </summary>
    private delegate Int32 ArrayConvertDelegate<T2>(T2[] p0);
    private TResultData ReadConverted<TRawData, TResultData>(ArrayVariable2<T0, T1>.ArrayConvertDelegate<TRawData> reader, Func<TRawData[], TResultData> converter) {
        // The buffer is reinterpreted through Object rather than copied. The cast throws
        // InvalidCastException if the buffer's runtime type is not compatible with TRawData[].
        TRawData[] data = ((TRawData[])((Object)(this.buffer)));
        reader(data);
        this.buffer = ((T0[])((Object)(data)));
        return converter(data);
    }
    /// <summary>
    /// Reads the tag's whole block in one call. Only the constructor calls it, so the buffer holds
    /// the values read at construction until ReadValue2 runs a reader again.
    /// </summary>
    private void ReadBlock<TRawData>(ArrayVariable2<T0, T1>.BlockReadDelegate<TRawData> reader) {
        PlcAddress2 address = this.GetTag().Create();
        TRawData[] data = ((TRawData[])((Object)(this.buffer)));
        // An area number of -1 from GetAreaNumber is sent as 0; any other value passes through
        // unchanged.
        Int32 areaNumber = (address.GetAreaNumber() == -1) ? 0 : address.GetAreaNumber();
        // The area type becomes its character code through DataTypeMapper.ToChar, and the count is
        // the buffer length. For example, a 10-item Int buffer at byte offset 4 passes offset 4
        // and count 10 to the reader.
        reader(DataTypeMapper.ToChar(address.GetAreaType()), areaNumber, address.GetByteOffset(), data.Length, data);
        this.buffer = ((T0[])((Object)(data)));
    }
    /// <summary>
    /// Used only for Bool arrays; otherwise it matches ReadBlock except that the address's bit
    /// index is passed after the byte offset.
    /// </summary>
    private void ReadBlockWithOffset<TRawData>(ArrayVariable2<T0, T1>.BlockReadWithOffsetDelegate<TRawData> reader) {
        PlcAddress2 address = this.GetTag().Create();
        TRawData[] data = ((TRawData[])((Object)(this.buffer)));
        Int32 areaNumber = (address.GetAreaNumber() == -1) ? 0 : address.GetAreaNumber();
        reader(DataTypeMapper.ToChar(address.GetAreaType()), areaNumber, address.GetByteOffset(), address.GetBitIndex(), data.Length, data);
        this.buffer = ((T0[])((Object)(data)));
    }
    [System.Serializable()]
    private sealed class ConverterCache {
        /// <summary>
        /// The single receiver for all converter delegates; the converters read only their
        /// argument.
        /// </summary>
        public static readonly ArrayVariable2<T0, T1>.ConverterCache Instance = new ArrayVariable2<T0, T1>.ConverterCache();
        /// <summary>
        /// Each field stays null until the matching branch of ReadValue2 first runs and then keeps
        /// that delegate.
        /// </summary>
        public static Func<System.Byte[], System.Boolean> BoolConverter;
        public static Func<System.Byte[], System.Byte> ByteConverter;
        public static Func<Char[], Char> CharConverter;
        public static Func<Double[], Double> DoubleConverter;
        public static Func<Int16[], Int16> Int16Converter;
        public static Func<Int32[], Int32> Int32Converter;
        public static Func<Int64[], Int64> Int64Converter;
        public static Func<Single[], Single> RealConverter;
        public static Func<Double[], Double> LRealConverter;
        public static Func<System.UInt16[], System.UInt16> UInt16Converter;
        public static Func<System.UInt32[], System.UInt32> UInt32Converter;
        public static Func<System.UInt64[], System.UInt64> UInt64Converter;
        public static Func<System.UInt16[], System.DateTime> DateConverter;
        public static Func<System.Byte[], System.DateTime> DateTimeConverter;
        public static Func<System.Byte[], System.DateTime> DateTimeLongConverter;
        public static Func<System.UInt16[], System.TimeSpan> S5TimeConverter;
        public static Func<Int32[], System.TimeSpan> TimeConverter;
        public static Func<System.UInt32[], System.TimeSpan> TimeOfDayConverter;
        public ConverterCache() {}
        internal Boolean ToBool(System.Byte[] values) {
            // Every converter uses only the first item and ignores the rest. Here any nonzero byte
            // counts as true: 0x00 gives false, and 0x01 or 0x80 give true.
            return values[0] != 0;
        }
        internal System.Byte ToByte(System.Byte[] values) {
            // ToByte through ToUInt64 return values[0] unchanged, so a 3-item Int array holding 7,
            // 8, 9 yields 7.
            return values[0];
        }
        internal Char ToChar(Char[] values) {
            return values[0];
        }
        internal Double ToDouble(Double[] values) {
            return values[0];
        }
        internal Int16 ToInt16(Int16[] values) {
            return values[0];
        }
        internal Int32 ToInt32(Int32[] values) {
            return values[0];
        }
        internal Int64 ToInt64(Int64[] values) {
            return values[0];
        }
        internal Single ToReal(Single[] values) {
            return values[0];
        }
        internal Double ToLReal(Double[] values) {
            return values[0];
        }
        internal System.UInt16 ToUInt16(System.UInt16[] values) {
            return values[0];
        }
        internal System.UInt32 ToUInt32(System.UInt32[] values) {
            return values[0];
        }
        internal System.UInt64 ToUInt64(System.UInt64[] values) {
            return values[0];
        }
        internal System.DateTime ToDate(System.UInt16[] values) {
            // Adds the first item as a number of days to DateTag.MinDate; for example, 10 gives
            // the date ten days after it.
            return DateTag.MinDate.AddDays(((Double)(values[0])));
        }
        internal System.DateTime ToDateTime(System.Byte[] values) {
            // Decoding of the DateTime byte layout is left to DateTimeVariable2.FromBytes.
            return DateTimeVariable2.FromBytes(values);
        }
        internal System.DateTime ToDateTimeLong(System.Byte[] values) {
            // DateTimeLong bytes go to DateTimeVariable.DecodeBytes instead.
            return DateTimeVariable.DecodeBytes(values);
        }
        internal System.TimeSpan ToS5Time(System.UInt16[] values) {
            // S5Time words are converted by NativeS5Time.ToTimeSpan.
            return NativeS5Time.ToTimeSpan(values[0]);
        }
        internal System.TimeSpan ToTime(Int32[] values) {
            // Time items are handed to ByteConverter.MillisecondsToSpan.
            return global::ByteConverter.MillisecondsToSpan(values[0]);
        }
        internal System.TimeSpan ToTimeOfDay(System.UInt32[] values) {
            // Treats the first item as milliseconds without wrapping: 3600000 gives one hour, and
            // 90061000 gives 1 day, 1 hour, 1 minute and 1 second.
            return System.TimeSpan.FromMilliseconds(values[0]);
        }
    }
}
